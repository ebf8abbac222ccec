/*
 * Singleton that keeps named groups of UI elements to hide and show together, plus static helpers
 * that block and unblock input. RegisterHidables resolves each path under the UI root into a
 * reversed UIPlayTween, a Visibility or a GameObject and stores them under a group type. HideUi
 * and ShowUi then act on that stored group. Awake must run before registration because it sets the
 * UI root. Blocking records types in a static list and either activates blocker objects or turns
 * off NGUI camera input. UnblockInputs restores everything at once and clears the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIManager : MonoBehaviour
{

    /// <summary>
    /// Only the first instance is stored. Later instances leave this pointing at the first.
    /// </summary>
    public static UIManager Instance;

    private Transform _uiRoot;
    private UICamera _uiCamera;
    private EventSystem _eventSystem;
    /// <summary>
    /// One entry per group type. Registering the same type twice makes Dictionary.Add throw.
    /// </summary>
    private readonly Dictionary<HidableGroupType, HidableObjects> _hidableGroups = new Dictionary<HidableGroupType, HidableObjects>();

    /// <summary>
    /// Static, so it is shared by all instances. Each type is added at most once.
    /// </summary>
    private static readonly List<BlockInputType> _blockedInputTypes = new List<BlockInputType>();

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Depends on Init.Instance already being initialised.
        _uiRoot = Init.Instance.UiObjectsRoot;
        _uiCamera = _uiRoot.GetComponentInChildren<UICamera>();
        _eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();




    }

    /// <summary>
    /// Paths that cannot be resolved are skipped with a warning, and the group is still registered
    /// even if it ends up empty.
    /// </summary>
    public void RegisterHidables(HidableGroupType groupType, List<KeyValuePair<VisibilityType, string>> objects)
    {
        var hidableObject = new HidableObjects
        {
            PlayTweens = new List<UIPlayTween>(),
            GameObjects = new List<GameObject>(),
            Visibilities = new List<Visibility>()
        };

        for (var i = 0; i < objects.Count; i++)
        {
            var obj = objects[i];
            // VisibilityType values without a case here are ignored.
            switch (obj.Key)
            {
                case VisibilityType.PlayTween:
                    AddPlayTween(hidableObject, obj.Value);
                    break;
                case VisibilityType.Visibility:
                    AddVisibility(hidableObject, obj.Value);
                    break;
                case VisibilityType.GameObject:
                    AddGameObject(hidableObject, obj.Value);
                    break;
            }
        }
        _hidableGroups.Add(groupType, hidableObject);
    }

    public static void BlockInput(List<BlockInputType> inputBlocks, bool disableZooming = true, bool disablePanning = true)
    {
        // Each requested type turns on its own blocker. Types not listed leave any existing block
        // in place.
        if (inputBlocks.Contains(BlockInputType.MarkUx))
        {
            if (!_blockedInputTypes.Contains(BlockInputType.MarkUx)) _blockedInputTypes.Add(BlockInputType.MarkUx);
            GameObject.Find("Canvas").transform.FindChild("BlockUiObject").gameObject.SetActive(true);

        }

        if (inputBlocks.Contains(BlockInputType.World))
        {
            if (!_blockedInputTypes.Contains(BlockInputType.World)) _blockedInputTypes.Add(BlockInputType.World);
            Init.Instance.UiObjectsRoot.FindChild("BlockActions").gameObject.SetActive(true);
        }

        if (inputBlocks.Contains(BlockInputType.Ngui))
        {
            if (!_blockedInputTypes.Contains(BlockInputType.Ngui)) _blockedInputTypes.Add(BlockInputType.Ngui);
            Init.Instance.uiCamera.GetComponent<UICamera>().useMouse = false;
            Init.Instance.uiCamera.GetComponent<UICamera>().useTouch = false;
            Init.Instance.uiCamera.GetComponent<UICamera>().useController = false;
            Init.Instance.uiCamera.transform.parent.GetComponent<UIPanel>().UpdateSelf();
        }



        // Zoom and pan locks are always overwritten, even for an empty list. By default both are
        // locked.
        Scrolling.Instance.LockZoom = disableZooming;
        Scrolling.Instance.LockScroll = disablePanning;
    }

    public static void BlockAllInput(bool blockMovement = true)
    {
        // The one flag sets both the zoom lock and the pan lock.
        BlockInput(new List<BlockInputType> { BlockInputType.MarkUx, BlockInputType.World, BlockInputType.Ngui }, blockMovement, blockMovement);
    }

    /// <summary>
    /// Restores all three input paths whichever ones were blocked. The locks default to unlocked.
    /// </summary>
    public static void UnblockInputs(bool blockScroll = false, bool blockZoom = false)
    {
        Init.Instance.uiCamera.GetComponent<UICamera>().useMouse = true;
        Init.Instance.uiCamera.GetComponent<UICamera>().useTouch = true;
        Init.Instance.uiCamera.GetComponent<UICamera>().useController = true;

        Init.Instance.UiObjectsRoot.FindChild("BlockActions").gameObject.SetActive(false);

        GameObject.Find("Canvas").transform.FindChild("BlockUiObject").gameObject.SetActive(false);


        Scrolling.Instance.LockZoom = blockZoom;
        Scrolling.Instance.LockScroll = blockScroll;

        _blockedInputTypes.Clear();
    }

    private void AddPlayTween(HidableObjects hidableObjects, string path)
    {
        // The path is resolved relative to the UI root found in Awake.
        var obj = _uiRoot.FindChild(path);
        if (obj == null)
        {
            Debugger.Warning("Object was not found. Aborting.", Debugger.LogCategory.UI);
            return;
        }

        var valueToReverse = obj.GetComponent<UIPlayTween>();

        if (valueToReverse == null)
        {
            Debugger.Warning("Tween on object was not found. Aborting.", Debugger.LogCategory.UI);
            return;
        }

        // The stored tween is a new component on the manager's own GameObject, so the referenced
        // UIPlayTween is not changed. Every registration adds another component.
        var reversedTween = CreateReversedTween(valueToReverse);

        hidableObjects.PlayTweens.Add(reversedTween);
    }

    private void AddVisibility(HidableObjects hidableObjects, string path)
    {
        var obj = _uiRoot.FindChild(path);
        if (obj == null)
        {
            Debugger.Warning("Object was not found. Aborting.", Debugger.LogCategory.UI);
            return;
        }

        var visibility = obj.GetComponent<Visibility>();

        if (visibility == null)
        {
            Debugger.Warning("Visibility on object was not found. Aborting.", Debugger.LogCategory.UI);
            return;
        }

        hidableObjects.Visibilities.Add(visibility);
    }

    private void AddGameObject(HidableObjects hidableObjects, string path)
    {
        var obj = _uiRoot.FindChild(path);
        if (obj == null)
        {
            Debugger.Warning("Object was not found. Aborting.", Debugger.LogCategory.UI);
            return;
        }

        hidableObjects.GameObjects.Add(obj.gameObject);
    }

    private UIPlayTween CreateReversedTween(UIPlayTween referencedPlayTween)
    {
        // Only the target, includeChildren and group are copied. Direction is forced to Reverse.
        var tween = gameObject.AddComponent<UIPlayTween>();
        tween.tweenTarget = referencedPlayTween.tweenTarget;
        tween.includeChildren = referencedPlayTween.includeChildren;
        tween.tweenGroup = referencedPlayTween.tweenGroup;
        tween.playDirection = AnimationOrTween.Direction.Reverse;

        return tween;
    }

    public void HideUi(HidableGroupType type)
    {
        // The indexer throws KeyNotFoundException when the group was never registered.
        var hidableGroup = _hidableGroups[type];

        var playTweens = hidableGroup.PlayTweens;
        var visibilities = hidableGroup.Visibilities;
        var gameObjects = hidableGroup.GameObjects;

        for (var i = 0; i < playTweens.Count; i++)
        {
            var tween = playTweens[i];
            // These tweens were created with Reverse direction, so playing them runs the
            // referenced animation backwards.
            tween.Play(true);
        }

        for (var i = 0; i < visibilities.Count; i++)
        {
            var vis = visibilities[i];
            vis.hide();
        }

        for (var i = 0; i < gameObjects.Count; i++)
        {
            var go = gameObjects[i];
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Tweens are not replayed here. Exceptions are matched by object name. Pass an empty array
    /// rather than null, since LINQ Contains throws on null.
    /// </summary>
    public void ShowUi(HidableGroupType type, string[] exceptions)
    {
        var hidableGroup = _hidableGroups[type];
        var gameObjects = hidableGroup.GameObjects;
        var visibilities = hidableGroup.Visibilities;

        for (var i = 0; i < visibilities.Count; i++)
        {
            var vis = visibilities[i];
            if (exceptions.Contains(vis.name)) continue;
            vis.show();
        }

        for (var i = 0; i < gameObjects.Count; i++)
        {
            var go = gameObjects[i];
            if (exceptions.Contains(go.name)) continue;
            // Scale is reset to one before the object is activated.
            gameObjects[i].transform.localScale = Vector3.one;
            gameObjects[i].SetActive(true);
        }
    }

    public void ChangeName()
    {
    }

    /// <summary>
    /// The getter reports whether the UICamera component is enabled, and the setter enables or
    /// disables it directly.
    /// </summary>
    public bool LockUiCamera
    {
        get { return _uiCamera.enabled; }
        set { _uiCamera.enabled = value; }
    }

    /// <summary>
    /// Acts on the EventSystem object found by name in Awake.
    /// </summary>
    public void DisableEventSystem()
    {
        _eventSystem.enabled = false;
    }

    public void EnableEventSystem()
    {
        _eventSystem.enabled = true;
    }

    private class HidableObjects
    {
        public List<UIPlayTween> PlayTweens { get; set; }
        public List<Visibility> Visibilities { get; set; }
        public List<GameObject> GameObjects { get; set; }
    }
}
