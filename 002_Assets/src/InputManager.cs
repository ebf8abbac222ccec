/*
 * Routes pointer events forwarded by the UI camera to scene objects. Start registers this object
 * as the fall-through target, so clicks, presses and drags that the UI does not catch arrive at
 * the public handlers here. Each handler raycasts from the pointer through the layer mask for the
 * current view and passes the event to the hit's InputDetector. When nothing is hit, the handlers
 * fall back to GridPlacer, Scrolling or popup handling. Update tracks the left button's drag
 * position and time, which IsDragging and DragDistance read.
 */
using System.Collections.Generic;
using Assets.Tutorial.Scripts;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the first instance to wake keeps it, and later ones do not overwrite it.
    /// </summary>
    public static InputManager Instance;

    public LayerMask strategyViewLayerMask;
    public LayerMask baseViewLayerMask;

    /// <summary>
    /// Picked on each raycast from the two public masks according to the game state.
    /// </summary>
    private LayerMask _currentLayerMask;
    /// <summary>
    /// The detector that received the press or drag start. OnDrag forwards deltas only to this
    /// detector, and OnDragEnd clears it.
    /// </summary>
    private InputDetector _currentHitObject;

    private Vector3 _mouseDragStartPosition;
    private Vector3 _mouseDragPosition;

    private float _lastDragTime;
    private bool _isDragging;
    public bool IsDragging
    {
        get
        {
            // Reports a drag for 0.1 s after the last frame the button was held. For example, a
            // release at 5.00 s still reads as dragging at 5.06 s.
            if ((Time.time - _lastDragTime) < 0.1f)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Screen-space distance from the press position to the latest held position. It keeps its last
    /// value after release.
    /// </summary>
    public float DragDistance { get { return Vector3.Distance(_mouseDragStartPosition, _mouseDragPosition); } }

    public Transform LastHitObject { get; set; }
    /// <summary>
    /// Set when a press or drag starts over an EventSystem UI element. Click and drag handlers then
    /// ignore the gesture until OnDragEnd clears the flag.
    /// </summary>
    private bool _isOverGameObject= false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        UICamera.fallThrough = gameObject;
        // Pairs of hiding style and UI path, registered as one group that OnClick hides on each
        // click that gets past the checks.
        var list = new List<KeyValuePair<VisibilityType, string>>()
        {
            new KeyValuePair<VisibilityType, string>(VisibilityType.PlayTween,"MenuBtn"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.Visibility,"Level/ExperiencePoints"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.Visibility,"BaseResources/OilInformation"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.Visibility,"BaseResources/CashInformation"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.Visibility,"BaseResources/FoodInformation"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.Visibility,"BaseResources/WorkerInformation")
        };
        UIManager.Instance.RegisterHidables(HidableGroupType.BaseAndStrategyView, list);
    }

    private void Update()
    {
        // Button-down records the start point; while the button is held, position and time update
        // every frame.
        if (Input.GetMouseButtonDown(0))
        {
            _mouseDragStartPosition = Input.mousePosition;
            _isDragging = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _isDragging = false;
        }

        if (_isDragging)
        {
            _mouseDragPosition = Input.mousePosition;
            _lastDragTime = Time.time;
        }
    }

    private void HandleTouch()
    {
        if (IsDragging || Scrolling.IsZooming) return;

        for (int i = 0; i < Input.touchCount; i++)
        {
            switch (Input.GetTouch(i).phase)
            {
                case TouchPhase.Began:
                break;
                case TouchPhase.Moved:
                break;
                case TouchPhase.Stationary:
                break;
                case TouchPhase.Ended:
                break;
                case TouchPhase.Canceled:
                break;
            }
        }
    }

    public void OnClick()
    {
		// Zoom and input locks are checked before the UI group is hidden, so a blocked click
		// leaves that group visible.
		if (Scrolling.IsZooming || IsInputLocked()) return;

        if (_isOverGameObject)    
            return;

        UIManager.Instance.HideUi(HidableGroupType.BaseAndStrategyView);
        var hitObject = GetHitObject(Input.mousePosition);

        if (hitObject != null)
        {
            // The hit's InputDetector is used without a null check, so every object that can be
            // hit needs one.
            var inputDetector = hitObject.GetComponent<InputDetector>();
            inputDetector.OnClick();
        }
        else
        {

            // During the tutorial, a click on empty space stops here and leaves placement and
            // selection untouched.
            if (TutorialManager.Instance.InTutorial)
                return;

            // On a miss, placement is cancelled first, then the selection is cleared, then the map
            // popup is closed.
            if (GridPlacer.Instance.CurrentState == BuildingInteractionState.Placing)
                GridPlacer.Instance.CancelMovement();

            if (GridPlacer.Selected != null)
                GridPlacer.Instance.ResetSelection();

            if (JalberelGame.GameState == GameState.Map)
                ViewManager2.Instance.CloseBaseInfoPopup();
        }
    }

    public void OnSelect(bool isSelected)
    {
        var hitObject = GetHitObject(Input.mousePosition);

        if (hitObject != null)
        {
            hitObject.transform.GetComponent<InputDetector>().OnSelect(isSelected);
        }
    }

    public void OnDragStart()
    {
        // Pointer id 0 is tested against EventSystem UI. A drag that starts on UI is flagged and
        // ignored until it ends.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
        {
            _isOverGameObject = true;
            return;
        }

        // Only in the Moving state does the drag go to the object under the pointer. Otherwise a
        // held-button drag starts scrolling, and any pending selection is cleared.
        if (GridPlacer.Instance.CurrentState == BuildingInteractionState.Moving)
        {
            if (Scrolling.IsZooming || IsInputLocked()) return;

            var hitObject = GetHitObject(Input.mousePosition);

            if (hitObject == null) return;
            _currentHitObject = hitObject.GetComponent<InputDetector>();
            _currentHitObject.OnDragStart();
        }
        else
        {
            if (IsDragging)
                Scrolling.Instance.StartScroll();

            GridPlacer.Instance.ResetPendingSelection();
            _currentHitObject = null;
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (_isOverGameObject)
            return;

        if (Scrolling.IsZooming)
            return;

        if (_currentHitObject != null)
        {
            _currentHitObject.OnDrag(delta);
        }
    }

    public void OnDragEnd()
    {				
        // These are cleared before the raycast, so the next gesture starts fresh even when nothing
        // is hit.
        _isOverGameObject = false;
        _currentHitObject = null;
        var hitObject = GetHitObject(Input.mousePosition);

        if (hitObject != null)
        {
            hitObject.transform.GetComponent<InputDetector>().OnDragEnd();
        }
        else
        {
            // A miss while moving still ends the move through GridPlacer.
            if (GridPlacer.Instance.CurrentState == BuildingInteractionState.Moving)
                GridPlacer.Instance.DragEnd();
        }
        // If scrolling is allowed it is stopped properly; otherwise only its flag is cleared.
        if (Scrolling.Instance.CanScroll)
        {
            Scrolling.Instance.StopScrolling();
        }
        else
            Scrolling.Instance.IsScrolling = false;
    }

    public void OnPress(bool isPressed)
    {
        if (Scrolling.IsZooming || IsInputLocked()) return;

        // The UI check runs only on press, so a release is never blocked by it here.
        if (isPressed)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            {
                _isOverGameObject = true;
                return;
            }
            _isOverGameObject = false;
        }

        var hitObject = GetHitObject(Input.mousePosition);

        if (hitObject == null) return;
        var inputDetector = hitObject.GetComponent<InputDetector>();
        // The pressed detector is remembered so OnDrag can forward deltas to it; a release forgets
        // it.
        if (isPressed)
        {
            _currentHitObject = inputDetector;

        }
        else
        {
            _currentHitObject = null;
        }
        inputDetector.OnPress(isPressed);
    }

    private Transform GetHitObject(Vector3 mousePosition)
    {
        if (Scrolling.IsZooming) return null;
        if (IsInputLocked()) return null;
        // With two or more touches, the second touch's position replaces the mouse position.
        if (Input.touchCount > 1)
        {
            mousePosition = Input.touches[1].position;
        }
        if(JalberelGame.GameState==GameState.Map)
        {
            _currentLayerMask = strategyViewLayerMask;
        }
        else
        {
            _currentLayerMask = baseViewLayerMask;
        }
        // Needs a Camera on this object. Rays reach 200 units, and only the five listed tags
        // count, so any other collider yields null.
        Ray ray = GetComponent<Camera>().ScreenPointToRay(mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 200, _currentLayerMask) &&
            (hit.transform.tag == "touch" ||
              hit.transform.tag == "baseIcon" ||
              hit.transform.tag == "world" ||
              hit.transform.tag == "obstacle" ||
              hit.transform.tag == "building"))
        {
            // LastHitObject keeps the latest accepted hit; a miss leaves it unchanged.
            LastHitObject = hit.transform;
            return hit.transform;
        }
        return null;
    }

    private bool IsInputLocked()
    {
        // Input is locked when either the all-layers lock or the game-layer lock is on.
        return Init.Instance.IsThisLayerLocked(GraphicsLayer.LockAll) || Init.Instance.IsThisLayerLocked(GraphicsLayer.Game);
    }

}
