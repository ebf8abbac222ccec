/*
 * Drives the main camera each frame in LateUpdate: it glides the position between two points and
 * separately lerps the orthographic size. The static flags _isLerping and IsZooming are shared and
 * exposed together through CameraIsMoving. When the camera reaches a new map area it requests that
 * area's bases, and it hands BaseInteractionPool the four interaction cells around it. Crossing
 * the zoom thresholds switches between map and base view through cloud transitions. Trigger
 * callbacks track the world base and base icon under the camera and open the matching info or
 * own-base UI.
 */
using DG.Tweening;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Cam : MonoBehaviour
{
    /// <summary>
    /// Cleared in Start and whenever a zoom lerp settles; no code in this class sets it true.
    /// </summary>
    public static bool _isCloudTransitioning;
    /// <summary>
    /// goTo forces every target's y to this value, so movement only happens in x and z.
    /// </summary>
    public static readonly float CameraHeight = 200;

    /// <summary>
    /// Sent as the request radius when entering base view, together with the grid position under
    /// the camera.
    /// </summary>
    public static readonly int MinWorldRadiusToGetFromServer = 120;

    /// <summary>
    /// View switching compares orthographic size against these: at or below 35 on the map it enters
    /// base view, above 85 in base view it returns to the map.
    /// </summary>
    private const int ShowBaseViewDistance = 35;
    private const int ShowStrategicViewDistance = 85;

    /// <summary>
    /// Holds the zoom last passed to goTo or ChangeZoom; it is reset to 0 once a zoom lerp finishes
    /// or cloudZoom starts.
    /// </summary>
    public float SavedZoom;

    private Camera _cam;
    private Vector3 _from = Vector3.zero;
    private Vector3 _to = Vector3.zero;
    /// <summary>
    /// Last map area whose bases were requested; a new request goes out only when this changes.
    /// </summary>
    private Point _currentArea;
    /// <summary>
    /// Last rounded interaction cell, used so the pool is updated only when the camera crosses into
    /// another cell.
    /// </summary>
    private Point _currentBaseInteractionArea;
    /// <summary>
    /// The "worldbase" trigger currently under the camera; its grandparent transform carries the
    /// BaseInteraction.
    /// </summary>
    private Collider _currentBaseCollider;
    private BaseInteraction _currentBaseInteraction;
    private float _orthTime;
    private float _orthTo = 10;
    private float _orthStartTime;
    private float _orthFrom = 10;
    /// <summary>
    /// Static, so CameraIsMoving reports motion without needing the camera instance.
    /// </summary>
    private static bool _isLerping;
    public static bool CameraIsMoving
    {
        get { return _isLerping || IsZooming; }
    }
    public static bool IsZooming;
    /// <summary>
    /// Set by a fast goTo and cleared on arrival; while true, area checks and all trigger handling
    /// are skipped.
    /// </summary>
    private bool _isMovingFast;
    private float _time;
    private float _startTime;

    private void Start()
    {
        _cam = GetComponent<Camera>();
        _isCloudTransitioning = false;
    }

    public void InitializeAreas()
    {
        // Both trackers start at (WorldRadius, WorldRadius), so the first check elsewhere on the
        // map differs from them and triggers a fetch.
        _currentArea = new Point(Map.WorldRadius, Map.WorldRadius);
        _currentBaseInteractionArea = new Point(Map.WorldRadius, Map.WorldRadius);
    }

    private void LateUpdate()
    {
        if (Init.IsGameStarted)
        {
            // Position is advanced first so the area checks below use this frame's position.
            CheckLerping();

            if (!_isMovingFast)
            {
                CheckCurrentArea();
                CheckCurrentBaseInteractionArea();
            }
        }

        // The 35/85 gap means a size between the two thresholds keeps whichever view is current,
        // so the view does not flip back and forth.
        if (GameStateManager.IsInBaseView && Init.Instance.mainCamera.orthographicSize > ShowStrategicViewDistance)
        {
            CloudAnimator.Instance.BeginZoomOut(delegate
            {
                GameStateManager.SetGameState(GameState.Map);
            });
        }

        else if (JalberelGame.GameState == GameState.Map && Init.Instance.mainCamera.orthographicSize <= ShowBaseViewDistance)
        {
            CloudAnimator.Instance.BeginZoomIn(delegate
                {
                    // Runs when the zoom-in animation calls back, so the grid position is taken
                    // where the camera ended up.
                    var worldPos = Map.WorldToGridPos(transform.position);

                    var requestData = new GetBasesRequestData
                                      {
                                          Xpos = worldPos.X,
                                          Ypos = worldPos.Y,
                                          Radius = MinWorldRadiusToGetFromServer,
                                          WithBuildings = true
                                      };

                    // A base already under the camera gets its ground and info panel before the
                    // area request returns.
                    if (_currentBaseCollider != null)
                    {
                        var interaction = _currentBaseCollider.transform.parent.parent.GetComponent<BaseInteraction>();
                        WorldBaseManager.Instance.SetupGround(interaction.TheBase);
                        ViewManager.Instance.OpenBaseInfo(interaction.TheBase);
                    }
                    // ShowAllBases runs only when the response arrives, while the state switch
                    // below runs right after the request is issued.
                    WorldBaseManager.Instance.Repository.GetClientBasesInAreaWithBuildings(requestData, delegate (List<ClientBase> clientBases)
                        {
                            WorldBaseManager.Instance.ShowAllBases(clientBases);
                        });
                    GameStateManager.SetGameState(GameState.Base);
                });
        }
        if (IsZooming)
        {
            // Mathf.Lerp clamps t to [0,1]. For example, zooming from 40 to 20 over 0.2 s gives a
            // size of 30 after 0.1 s.
            _cam.orthographicSize = Mathf.Lerp(_orthFrom, _orthTo, (Time.time - _orthStartTime) / _orthTime);

            // The lerp ends within 0.5 of the target rather than exactly on it.
            if (Mathf.Abs(_cam.orthographicSize - _orthTo) < 0.5f)
            {
                SavedZoom = 0f;
                IsZooming = false;
                _isCloudTransitioning = false;
            }
        }
    }

    private void CheckLerping()
    {
        if (_isLerping)
        {
            // Vector3.Lerp clamps t, so once _time has passed the position rests on _to.
            transform.position = Vector3.Lerp(_from, _to, (Time.time - _startTime) / _time);
            // Arrival is judged on the distance to the target across every axis.
            if (Vector3.Distance(transform.position, _to) < 0.001f)
            {
                _isLerping = false;
                _isMovingFast = false;
            }
        }
    }

    private void CheckCurrentArea()
    {
        var currentArea = Map.GetAreaFromWorldPos(transform.position);

        if (!_currentArea.Equals(currentArea))
        {
            // The reply goes straight to BaseInteractionPool.OnBasesInAreasReceived; the area is
            // recorded without waiting for it.
            WorldBaseManager.Instance.Repository.GetClientBasesInAreas(currentArea, BaseInteractionPool.OnBasesInAreasReceived);
            _currentArea = currentArea;
        }
    }

    public void CheckCurrentBaseInteractionArea()
    {
        var interactionArea = BaseInteractionPool.GetAreaFromPosition(transform.position);

        // For example, (2.3, 4.7) rounds to (2,5).
        var theAreaRounded = new Point(Mathf.RoundToInt(interactionArea.x), Mathf.RoundToInt(interactionArea.y));

        if (!_currentBaseInteractionArea.Equals(theAreaRounded))
        {
            // Builds the 2×2 block of cells nearest the point. For (2.3, 4.7) the keys are (2,5),
            // (1,4), (1,5) and (2,4). Floor(v+0.5) and floor(v−0.5) always differ by one, so the
            // four keys never collide.
            var visibleAreas = new Dictionary<Point, bool>
                               {
                                   {
                                       new Point(Mathf.FloorToInt(interactionArea.x + 0.5f),
                                                  Mathf.FloorToInt(interactionArea.y + 0.5f)), false
                                   },

                                   {
                                       new Point(Mathf.FloorToInt(interactionArea.x - 0.5f),
                                                  Mathf.FloorToInt(interactionArea.y - 0.5f)), false
                                   },

                                   {
                                       new Point(Mathf.FloorToInt(interactionArea.x - 0.5f),
                                                  Mathf.FloorToInt(interactionArea.y + 0.5f)), false
                                   },

                                   {
                                       new Point(Mathf.FloorToInt(interactionArea.x + 0.5f),
                                                  Mathf.FloorToInt(interactionArea.y - 0.5f)), false
                                   }
                               };
            
            BaseInteractionPool.UpdateVisibleAreas(visibleAreas);
            _currentBaseInteractionArea = theAreaRounded;
        }
    }

    public void goTo(Vector3 target, bool fast = false, float zoom = 0)
    {
        SavedZoom = zoom;
        // With a y of −1000, the previous _to is kept, so the camera heads back to the last
        // target's x and z.
        if (Math.Abs(target.y - -1000) > 0.01f) //ONLY SPECIAL CASE, DON'T CHANGE Y OTHERWISE
            _to = target;
        _to.y = CameraHeight;//Y IS SET TO HOLD CONSTANT HEIGHT OF CAMERA
        if (fast)//THIS IS ONLY USED WHEN CAMERA TRANSITIONS DIRECTLY FROM ONE BASE TO ANOTHER, OTHERWISE IS SET TO 0.8f and overriden
        {
            _time = 0.2f;
            // The tracked base references are dropped because triggers are ignored during the fast
            // move. OnTriggerStay picks them up again after arrival.
            _currentBaseCollider = null;
            _currentBaseInteraction = null;
            _isMovingFast = true;
        }
        else
        {
            _time = 0.8f;//CAMERA DEFAULT TRANSITION
        }
        _startTime = Time.time;
        // Movement always starts from the current position, so calling goTo mid-move retargets the
        // glide smoothly.
        _from = transform.position;
        _isLerping = true;
        // A zoom of 0 (or within 0.01 of it) means the zoom is left unchanged; otherwise the zoom
        // lerp runs for the same duration as the move.
        if (Math.Abs(zoom) > 0.01f)
        {
            startOrthLerping(zoom, _time);
        }
    }

    public void ChangeZoom(float zoom)
    {
        SavedZoom = zoom;
        // As in goTo, zoom values near 0 are ignored.
        if (Math.Abs(zoom) > 0.01f)
        {
            startOrthLerping(zoom, 0.2f);
        }
    }

    public void cloudZoom(float zoom = 0f, float mod = 0f)
    {
        SavedZoom = 0;
        // Unlike ChangeZoom, this always starts a lerp, even toward 0, lasting 0.4 s plus mod.
        startOrthLerping(zoom, 0.4f + mod);
    }

    public bool IsInOwnBase()
    {
        if (_currentBaseCollider == null)
        {
            return false;
        }
        var baseInteraction = _currentBaseCollider.transform.parent.parent.GetComponent<BaseInteraction>();
        return UserObject.Instance.IsMe(baseInteraction.TheBase.UserId);
    }

    private void startOrthLerping(float to, float seconds)
    {
        // Any zoom change closes both base info panels.
        ViewManager.Instance.CloseBaseInfo();
        ViewManager2.Instance.CloseBaseInfoPopup();
        _orthTo = to;
        _orthTime = seconds;
        _orthStartTime = Time.time;
        // The cast truncates, so a current size of 37.8 starts the lerp from 37.
        _orthFrom = (int)_cam.orthographicSize;
        IsZooming = true;
    }

    private void DisplayWorldBase(ClientBase theBase)
    {
        //Show texture on the ground for the other player bases
        if (UserObject.Instance.IsMe(theBase.UserId))
        {
            return;
        }

        WorldBaseManager.Instance.SetupGround(theBase);

        // Only player bases get objects. With fewer than three world objects, the full base is
        // fetched from the server first.
        if (theBase.BaseType == BaseType.PlayerBase)
        {
            if (theBase.WorldObjects.Count < 3)
            {
                WorldBaseManager.Instance.Repository.GetClientBase(theBase.Id, GetWorldBaseSuccess);
            }
            else
            {
                WorldBaseManager.Instance.SetupBaseObjects(theBase);
            }
        }
    }

    private void GetWorldBaseSuccess(ClientBase clientBase)
    {
        BaseInteractionPool.UpdateInteraction(clientBase);

        // The first delegate is empty, so the object setup in the second delegate is the only work
        // passed in.
        Util.RunAndReturnOnMain(delegate
        {
        }, delegate
        {
            WorldBaseManager.Instance.SetupBaseObjects(clientBase);
        });
    }

    void OnTriggerEnter(Collider baseCollider)
    {
        // All three trigger callbacks ignore contacts during a fast move.
        if (_isMovingFast) return;

        if (baseCollider.CompareTag("worldbase"))
        {
            UpdateCurrentBaseCollider(baseCollider);
        }
        else if(baseCollider.CompareTag("baseIcon"))
        {
            UpdateCurrentBaseInteraction(baseCollider);
        }
    }

    void OnTriggerStay(Collider baseCollider)
    {
        if (_isMovingFast) return;

        // Refills the tracked collider or interaction when it is empty, for example after a fast
        // move cleared it while the camera already overlapped a base.
        if (_currentBaseCollider == null && baseCollider.CompareTag("worldbase"))
        {
            UpdateCurrentBaseCollider(baseCollider);
        }
        else if(_currentBaseInteraction == null && baseCollider.CompareTag("baseIcon"))
        {
            UpdateCurrentBaseInteraction(baseCollider);
        }
    }

    void OnTriggerExit(Collider baseCollider)
    {
        if (_isMovingFast) return;

        if (baseCollider.CompareTag("baseIcon"))
        {
            ViewManager.Instance.CloseBaseInfo();
            var theInteraction = baseCollider.GetComponent<BaseInteraction>();
            var clientBase = theInteraction.TheBase;
            // Leaving your own base icon hides its UI and cancels any placement in progress.
            if (clientBase != null && UserObject.Instance.IsMe(clientBase.UserId))
            {
                UiUser.Instance.HideBaseUi();
                GridPlacer.Instance.CancelMovement();
            }
            _currentBaseInteraction = null;
        }
        else if (baseCollider.CompareTag("worldbase"))
        {
            _currentBaseCollider = null;
        }
    }

    private void UpdateCurrentBaseCollider(Collider baseCollider)
    {
        _currentBaseCollider = baseCollider;

        var baseInteraction = _currentBaseCollider.transform.parent.parent.GetComponent<BaseInteraction>();

        // Foreign bases get their full display only outside map view.
        if (!UserObject.Instance.IsMe(baseInteraction.TheBase.UserId) && JalberelGame.GameState != GameState.Map)
        {
            DisplayWorldBase(baseInteraction.TheBase);
        }
    }

    private void UpdateCurrentBaseInteraction(Collider baseCollider)
    {
        var theInteraction = baseCollider.GetComponent<BaseInteraction>();

        // The info panel opens only in base view, but the own-base UI appears in any state except
        // map.
        if (JalberelGame.GameState == GameState.Base)
        {
            ViewManager.Instance.OpenBaseInfo(theInteraction.TheBase);
        }

        if(UserObject.Instance.IsMe(theInteraction.TheBase.UserId) && JalberelGame.GameState != GameState.Map)
        {
            UiUser.Instance.ShowBaseUi();
        }
        
        _currentBaseInteraction = theInteraction;
    }
}
