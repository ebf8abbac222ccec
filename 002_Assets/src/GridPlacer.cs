/*
 * Lets the player select, long-press, drag and drop buildings on the base grid, and builds the
 * button menu for whatever is selected. Shared state lives in StateInfo and in the static Selected
 * and LastSelected. OnPressDown starts a press, and Update then advances a timed long-press each
 * frame until the building switches to Moving. Drag calls move it tile by tile, DragEnd puts it in
 * Placing with a confirm widget, and ApplySelected either commits or CancelMovement rolls back.
 * Selection and deselection also open and close the building or obstacle menus, which charge
 * resources and queue server requests for construction, moves, repairs and obstacle removal.
 */
using System.Collections;
using System.Linq;
using Assets.Tutorial.Scripts;
using WelveRix.Network;
using GameAnalyticsSDK;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using Jalberel.Shared.Services;
using TMPro;
using UnityEngine;
using Bounds = Jalberel.Shared.Models.Util.Bounds;

public class GridPlacer : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later GridPlacer only logs an error, and this keeps pointing at
    /// the first one.
    /// </summary>
    public static GridPlacer Instance;
    /// <summary>
    /// ResetUi calls hide on every entry, so any panel that must close when the selection changes
    /// belongs here.
    /// </summary>
    public Visibility[] Hides;
    /// <summary>
    /// When true, the next ResetSelection calls the tutorial deselection rewind once and then
    /// clears the flag.
    /// </summary>
    public bool TutorialDeselect;
    /// <summary>
    /// Holds the whole interaction state: current and previous state, pending selection, press
    /// stage and timer, drag offset, target grid cell and placement validity.
    /// </summary>
    public GridPlacerStateInfo StateInfo;

    private GameObject _buildingButtons;
    private GameObject _info, _training, _viewTroops, _explore, _upgrade, _repair, _speedup;
    private GameObject _alliance, _researchCenter, _requesttroops, _abort;
    private GameObject _obstacle;
    private GameObject _collect, _sellmoney, _buildingCivilians;
    private tk2dSprite _timerSprite;
    private Transform _confirm, _applyButton, _cancelButton;
    /// <summary>
    /// Counts the buttons enabled since the last HideAllButtons; DisplaySelectedBuildingMenuButtons
    /// uses it to centre the button row.
    /// </summary>
    private int _numUiBuildingButtons;
    /// <summary>
    /// Debounce for presses: OnPressDown ignores presses while it is positive, and Update counts it
    /// down and skips the rest of its work until it reaches zero.
    /// </summary>
    private float _pressDownDelayTimer;
    private IGameBalanceHandler _gameBalanceHandler;

    public BuildingInteractionState CurrentState { get { return StateInfo.CurrentState; } }
    /// <summary>
    /// Null when nothing is selected; ResetSelection moves the old value into LastSelected before
    /// clearing it.
    /// </summary>
    public static PlayerBuildingObject Selected { get; set; }
    public static PlayerBuildingObject LastSelected { get; set; }

    //gameobject lifecycles _________________________________________________________________________________________

    private void Awake()
    {
        // Created before the singleton check, so every instance has non-null state for Start,
        // Update and the press handlers.
        StateInfo = new GridPlacerStateInfo();

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }
    }

    private void Start()
    {
        // UI references are found by hierarchy path, so a renamed or moved child makes the
        // following .gameObject access throw, and Start stops there.
        var uiRoot = Init.Instance.UiObjectsRoot;
        Transform buildingOptions = uiRoot.FindChild("BaseView/ButtonObject/buttons/");
        _buildingButtons = uiRoot.FindChild("BaseView/ButtonObject").gameObject;
        _info = buildingOptions.FindChild("buildingInfo").gameObject;
        _training = buildingOptions.FindChild("buildingTrain").gameObject;
        _viewTroops = buildingOptions.FindChild("buildingViewTroops").gameObject;
        _explore = buildingOptions.FindChild("buildingExplore").gameObject;
        _upgrade = buildingOptions.FindChild("buildingUpgradeWindow").gameObject;
        _repair = buildingOptions.FindChild("buildingRepair").gameObject;
        _speedup = buildingOptions.FindChild("buildingSpeedUp").gameObject;
        _alliance = buildingOptions.FindChild("buildingAlliance").gameObject;
        _researchCenter = buildingOptions.FindChild("buildingResearch").gameObject;
        _requesttroops = buildingOptions.FindChild("buildingRequestTroops").gameObject;
        _abort = buildingOptions.FindChild("buildingCancel").gameObject;
        _obstacle = buildingOptions.FindChild("buildingObstacle").gameObject;
        // This object serves as the collect button for Metalworks, Farm and OilPump in
        // DisplaySelectedBuildingMenuButtons, with its sprite swapped per resource.
        _collect = buildingOptions.FindChild("buildingSellOil").gameObject;
        _sellmoney = buildingOptions.FindChild("buildingSellMoney").gameObject;
        _buildingCivilians = buildingOptions.FindChild("buildingCivilians").gameObject;

        var container = GameObject.FindGameObjectWithTag("container").transform;
        _confirm = container.FindChild("BuildingContainer/Confirm");
        _cancelButton = _confirm.FindChild("Cancel");
        _applyButton = _confirm.FindChild("Apply");
        // The confirm widget starts hidden; only ShowConfirm turns it on, during Placing.
        HideConfirm();

        _timerSprite = container.FindChild("BuildingContainer/Carry").GetComponent<tk2dSprite>();
        // The long-press indicator stays hidden until a press passes the first PressTimes
        // threshold.
        _timerSprite.gameObject.SetActive(false);

        // Cached for the repair and speed-up prices; ConstructBuilding and removeObs fetch their
        // own handler from the locator instead.
        _gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
    }

    void Update()
    {
        // A release during Pressing (no touches and the left mouse button up) returns to the state
        // before the press. This check runs before the debounce, so a release is seen even while
        // the delay timer is still counting down.
        if (CurrentState == BuildingInteractionState.Pressing && !Input.touches.Any() && !Input.GetMouseButton(0))
        {
            SetState(StateInfo.PreviousState);
        }
        else
        {
            // For the first 0.25 s after an accepted press, nothing below runs, so the press
            // stages do not start advancing until the timer is clamped to zero.
            if (_pressDownDelayTimer > 0)
            {
                _pressDownDelayTimer -= Time.deltaTime;
                if (_pressDownDelayTimer < 0)
                {
                    _pressDownDelayTimer = 0;
                }
                return;
            }

            // Obstacles never enter the long-press move sequence, and with no pending selection
            // there is nothing to advance.
            if (StateInfo.PendingSelection == null || StateInfo.PendingSelection.Item.IsObstacle())
            {
                return;
            }

            if (CurrentState == BuildingInteractionState.Pressing)
            {
                HideConfirm();

                // Stage machine: StartPress zeroes the timer, and Pressed1 to Pressed4 add
                // deltaTime and move on once it exceeds PressTimes[0] to [3]. The timer is never
                // reset between stages, so the thresholds are cumulative. With thresholds 0.2 and
                // 0.5, the indicator appears after 0.2 s held and the second sprite after 0.5 s in
                // total, not 0.7. PressTimes needs at least four entries.
                switch (StateInfo.PressedState)
                {
                    case BuildingInteractionPressedState.StartPress:
                        {
                            StateInfo.PressTimer = 0f;
                            StateInfo.PressedState = BuildingInteractionPressedState.Pressed1;
                            break;
                        }
                    case BuildingInteractionPressedState.Pressed1:
                        {
                            StateInfo.PressTimer += Time.deltaTime;
                            if (StateInfo.PressTimer > StateInfo.PressTimes[0])
                            {
                                ShowTimer();
                                StateInfo.PressedState = BuildingInteractionPressedState.Pressed2;
                            }
                            break;
                        }
                    case BuildingInteractionPressedState.Pressed2:
                        {
                            StateInfo.PressTimer += Time.deltaTime;
                            if (StateInfo.PressTimer > StateInfo.PressTimes[1])
                            {
                                _timerSprite.SetSprite("mover2");
                                StateInfo.PressedState = BuildingInteractionPressedState.Pressed3;
                            }
                            break;
                        }
                    case BuildingInteractionPressedState.Pressed3:
                        {
                            StateInfo.PressTimer += Time.deltaTime;
                            if (StateInfo.PressTimer > StateInfo.PressTimes[2])
                            {
                                _timerSprite.SetSprite("mover3");
                                StateInfo.PressedState = BuildingInteractionPressedState.Pressed4;
                            }
                            break;
                        }
                    case BuildingInteractionPressedState.Pressed4:
                        {
                            StateInfo.PressTimer += Time.deltaTime;
                            if (StateInfo.PressTimer > StateInfo.PressTimes[3])
                            {
                                _timerSprite.SetSprite("mover4");
                                StateInfo.PressedState = BuildingInteractionPressedState.Pressed5;
                            }
                            break;
                        }
                    case BuildingInteractionPressedState.Pressed5:
                        {
                            // If another building was waiting for confirmation before this press,
                            // it is rolled back before the newly pressed one starts moving.
                            if (StateInfo.PreviousState == BuildingInteractionState.Placing)
                            {
                                CancelMovement();
                            }

                            // The state becomes Moving before SetSelection, which keeps
                            // CurrentState across its ResetSelection call and so skips opening the
                            // building menu.
                            SetState(BuildingInteractionState.Moving);
                            HideTimer();
                            SetSelection();
                            ResetUi();
                            Selected.SetupMoving();
                            if (Selected != null)
                            {
                                // Visible HUD bars are hidden while the building is carried.
                                foreach (var hud in Selected.myHuds)
                                {
                                    if (hud.IsVisible)
                                    {
                                        hud.HideBar(false);
                                    }
                                }
                            }
                            // The offset keeps the building at the same spot relative to the
                            // finger. Without it, the building's origin would jump to the touch
                            // point on the first frame.
                            StateInfo.DragBuildingOffset = StateInfo.BuildingStartPos - Init.Instance.mainCamera.ScreenToWorldPoint(UICamera.lastTouchPosition);
                            MoveSelectionToTouchPosition();
                            break;
                        }
                }
            }
        }
    }

    public void OnPressDown(PlayerBuildingObject newSelection)
    {
        // Presses arriving within 0.25 s of the last accepted one are dropped entirely, so
        // PendingSelection stays unchanged.
        if (_pressDownDelayTimer > 0)
        {
            return;
        }

        _pressDownDelayTimer = 0.25f;

        StateInfo.PendingSelection = newSelection;
        // Pressing the building that is already waiting in Placing resumes Moving at once, with no
        // long press. Any other press starts the timed long-press sequence from StartPress.
        if (Selected == newSelection)
        {
            if (CurrentState == BuildingInteractionState.Placing)
            {
                SetState(BuildingInteractionState.Moving);
                HideConfirm();
            }
            else
            {
                SetState(BuildingInteractionState.Pressing);
                StateInfo.PressedState = BuildingInteractionPressedState.StartPress;
            }
        }
        else
        {
            SetState(BuildingInteractionState.Pressing);
            StateInfo.PressedState = BuildingInteractionPressedState.StartPress;
        }
    }

    public void OnPressUp()
    {
        // Stops any delayed menu display still queued by name.
        CancelInvoke("DisplaySelectedBuildingMenuButtons");

        HideTimer();

        // With no pending selection, the press leaves no trace beyond restoring the earlier state.
        if (StateInfo.PendingSelection == null)
        {
            SetState(StateInfo.PreviousState);
        }
        else
        {
            switch (CurrentState)
            {
                case BuildingInteractionState.Pressing:
                    {
                        // A short tap on the already selected building deselects it. A tap on a
                        // different building selects that one instead, first rolling back any
                        // building left waiting in Placing.
                        if (Selected == StateInfo.PendingSelection)
                        {
                            ResetSelection();
                            SetState(BuildingInteractionState.Idle);
                        }
                        else
                        {
                            if (StateInfo.PreviousState == BuildingInteractionState.Placing)
                            {
                                CancelMovement();
                            }

                            SetSelection();
                            SetState(BuildingInteractionState.SelectionActive);
                        }
                        break;
                    }
                // Releasing while carrying a building ends the drag: the confirm widget appears
                // and the state becomes Placing.
                case BuildingInteractionState.Moving:
                    DragEnd();
                    break;
            }
        }
    }

    //setters _______________________________________________________________________________________________________

    private void SetSelection()
    {
        // ResetSelection forces the state to Idle, so the caller's state is saved here and
        // restored afterwards. ResetSelection also destroys an unsaved new building (Id 0) and
        // clears Selected.
        var oldState = CurrentState;
        ResetSelection();

        StateInfo.CurrentState = oldState;

        LastSelected = Selected;
        // PendingSelection must be non-null here; every caller sets it or checks it first.
        Selected = StateInfo.PendingSelection;
        Selected.GetComponent<SelectedBuildingEffects>().StartEffect();
        // Saved for CancelMovement, which puts the building back here when a move is abandoned.
        StateInfo.BuildingStartPos = Selected.transform.position;

        // Obstacles show their grid mesh and the removal menu. Buildings open their menu only when
        // not being carried, so a long-press into Moving shows no menu.
        if (Selected.Item.IsObstacle())
        {
            Selected.GridMesh.gameObject.SetActive(true);
            OpenObstacleMenu();
        }
        else if (CurrentState != BuildingInteractionState.Moving)
        {
            OpenSelectedBuildingMenu();
        }
    }

    /// <summary>
    /// Selects a building from code without any press gesture and always ends in SelectionActive.
    /// </summary>
    public void ForceSelection(PlayerBuildingObject newSelection)
    {
        StateInfo.PendingSelection = newSelection;
        SetSelection();
        SetState(BuildingInteractionState.SelectionActive);
    }

    public void DragStart()
    {
        HideTimer();

        if (CurrentState == BuildingInteractionState.Moving)
        {
            // The offset is recomputed from the current position because the building may already
            // sit away from BuildingStartPos after earlier drags.
            StateInfo.DragBuildingOffset = Selected.transform.position - Init.Instance.mainCamera.ScreenToWorldPoint(UICamera.lastTouchPosition);
            ResetUi();
        }
    }

    public void Drag()
    {
        if (CurrentState == BuildingInteractionState.Moving)
        {
            MoveSelectionToTouchPosition();
        }
    }

    public void DragEnd()
    {
        if (CurrentState == BuildingInteractionState.Moving)
        {
            ShowConfirm();
            SetState(BuildingInteractionState.Placing);
        }
    }

    private void MoveSelectionToTouchPosition()
    {
        // The z offset of sprite height times the item's pivot factor is added before converting
        // to grid, and MoveSelectionToPosition subtracts the same offset when converting back. The
        // tile then matches the building's footprint rather than its sprite pivot.
        var offset = new Vector3(0f, 0f, Selected.GridSprite.GetUntrimmedBounds().size.y * Selected.Item.PivotHeightFactor());
        var touchPos = Init.Instance.mainCamera.ScreenToWorldPoint(UICamera.lastTouchPosition) + StateInfo.DragBuildingOffset + offset;
        var gridPos = Map.WorldToGridPos(touchPos);
        MoveSelectionToPosition(gridPos);
    }

    private void MoveSelectionToPosition(Point gridPos)
    {
        var worldBase = World.Instance.CurrentBase;

        // The clamps keep the whole footprint inside the base. For example, Max.X 40 with an item
        // 3 tiles wide allows at most gridPos.X 38.
        gridPos.X = Mathf.Clamp(gridPos.X, worldBase.Bounds.Min.X, worldBase.Bounds.Max.X - Selected.Item.Size().X + 1);
        gridPos.Y = Mathf.Clamp(gridPos.Y, worldBase.Bounds.Min.Y, worldBase.Bounds.Max.Y - Selected.Item.Size().Y + 1);

        // Store old bounds just in case, but for now the item doesn't care if it is in valid position or not
        var oldBounds = Selected.Item.Bounds;
        Selected.Item.Bounds = new Bounds(gridPos.X, gridPos.Y, ((Jalberel.Shared.Models.Shared.SharedBuilding)Selected.Item.GameObject).TileSize);

        //Check if the building is at valid spot on the grid and display it to the user
        if (IsWorldObjectAtValidSpot(worldBase, Selected.Item))
        {
            // This flag decides in ShowConfirm whether the Apply button is offered at all.
            StateInfo.BuildingCanBePlaced = true;
            Selected.SetBuildingValidPlacement();
        }
        else
        {
            StateInfo.BuildingCanBePlaced = false;
            Selected.SetBuildingInvalidPlacement();
        }

        // Restore original position since valid spot check had moved the item just for the check
        Selected.Item.Bounds = oldBounds;

        // ApplySelected commits this cell; Item.Bounds itself still holds the last committed
        // position until then.
        StateInfo.NewGridPos = gridPos;
        var offset = new Vector3(0f, 0f, Selected.GridSprite.GetUntrimmedBounds().size.y * Selected.Item.PivotHeightFactor());
        var pos = Map.GridToWorldPos(gridPos);
        // While carried, the height is a fixed constant; ResetMovement recomputes the real local
        // height with FixYpositionForBuilding.
        pos.y = 90;
        Selected.transform.position = pos - offset;
    }

    /// <summary>
    /// With PendingSelection cleared, Update stops advancing the press stages, and OnPressUp just
    /// restores the previous state.
    /// </summary>
    public void ResetPendingSelection()
    {
        StateInfo.PendingSelection = null;
        HideTimer();
    }

    /// <summary>
    /// PreviousState is always the state just replaced, so two calls in a row lose the earlier one.
    /// Update and OnPressUp rely on it to undo a press.
    /// </summary>
    public void SetState(BuildingInteractionState newState)
    {
        StateInfo.PreviousState = CurrentState;
        StateInfo.CurrentState = newState;
    }

    public void ApplySelected()
    {
        // The progression event is sent first, so it also goes out when the tutorial check below
        // halts placement.
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "Building", Selected.Item.ObjectId.ToString());

        // The effect is placed relative to the building's footprint size in tiles.
        var particlePos = Selected.transform.position + new Vector3(Selected.Item.Size().X * 0.7f, 10, Selected.Item.Size().Y * 0.5f);

        // Bounds are not updated in the moving state to make things easier. So update it here
        var newWorldObject = Selected.Item;
        newWorldObject.Bounds = new Bounds(StateInfo.NewGridPos.X, StateInfo.NewGridPos.Y, Jalberel.Shared.Globals.GameObjects.Buildings[newWorldObject.ObjectId].TileSize);

        // Id 0 marks a building that exists only on the client; the construction path charges for
        // it and asks the server to create it.
        if (Selected.Item.Id == 0) //new item
        {
            // When the tutorial halts here, the method returns before the building is added,
            // charged or reset, so it stays in its current placing state.
            var hasTutorialHalted = TutorialTriggerConditions.CheckIncreaseWorkers(Selected);
            if (hasTutorialHalted) return;

            World.Instance.CurrentBase.BaseSceneObjects.Add(Selected);
            ParticleManager.ConstructEffect.PlayEffect(particlePos);
            ConstructBuilding(newWorldObject);

            UIBase.SetBuildingHuds(Selected, newWorldObject.StartTime, newWorldObject.AvailableFrom, ProgressType.Upgrade);
        }
        else // save previous item the new position
        {
            // Moving a saved building only queues a move request with empty callbacks; the new
            // position is already applied locally.
            ClientRequestQueue.AddItem(new MoveBuildingRequest(newWorldObject), response => { }, response => { }, Selected);

            ParticleManager.BuildingDropEffect.PlayEffect(particlePos);

        }

        ShopManager.Instance.UpdateShopNewTag();
        // Reparents the building, fixes its height, returns to SelectionActive and reopens the
        // menu.
        ResetMovement();
    }

    public void ConstructBuilding(ClientWorldObject worldObject)
    {
        // Local state is updated before the server answers: the object is added, charged and timed
        // right away.
        World.Instance.CurrentBase.WorldObjects.Add(worldObject);
        worldObject.InternalLevel = 1;
        worldObject.StartTime = Server.TimeStamp;
        worldObject.AssignedWorkers = 1;

        var modifier = ServiceLocator<IModifierHandler>.Service;
        var gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        var buildTime = gameBalanceHandler.GetBuildTime(worldObject.ObjectId, worldObject.InternalLevel, worldObject.AssignedWorkers, modifier);
        // The finish time is the server timestamp plus the build time truncated to whole seconds.
        // For example, timestamp 1000 and a build time of 59.9 give 1059.
        worldObject.AvailableFrom = Server.TimeStamp + (int)buildTime.ResultValue;

        // Only the first entry of the first cost list is charged.
        var cost = Jalberel.Shared.Globals.GameObjects.Buildings[worldObject.ObjectId].Costs[0][0];
        World.Instance.CurrentBase.ReduceResources(new[] { cost }, 1, GoldChangeSource.None);

        UserObject.Instance.UserUiValues.UpdateExperience(worldObject.Xp());
        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
        UiUser.Instance.CheckUiUnlocks();

        AudioHandler.Instance.FxManager.PlayOneShot("construction_start");

        // Id holds whatever AddItem returns until ConstructBuildingSuccess overwrites it with the
        // id parsed from the response. Selected is passed along so the callback can find the
        // building again.
        worldObject.Id = ClientRequestQueue.AddItem(new ConstructBuildingRequest(worldObject), ConstructBuildingSuccess, null, Selected);
        UiUser.Instance.UpdateUiPower();
    }

    private void ConstructBuildingSuccess(Response response)
    {
        // PassedOnObject is the building passed to AddItem in ConstructBuilding.
        var building = (PlayerBuildingObject)response.QueueItem.PassedOnObject;
        building.Item.Id = ResponseParser.ConstructBuilding(response.DataJToken);

        // If construction is still running, the finish time is recomputed from the building
        // definition for its level with one worker, replacing the estimate made in
        // ConstructBuilding.
        if (building.Item.AvailableFrom > Server.TimeStamp)
        {
            building.Item.AvailableFrom = Server.TimeStamp + Jalberel.Shared.Globals.GameObjects.Buildings[building.Item.ObjectId].BuildTimeAtLevel(building.Item.InternalLevel, 1);
        }
    }

    public void CancelMovement()
    {
        if (Selected == null) return;

        // Obstacles, unsaved new buildings and plain selections are deselected, and ResetSelection
        // destroys the unsaved building. A saved building that was being moved is snapped back to
        // BuildingStartPos; its Item.Bounds never changed during the move.
        if (Selected.Item.IsObstacle() || Selected.Item.Id == 0 || CurrentState == BuildingInteractionState.SelectionActive)
        {
            ResetSelection();
        }
        else
        {
            Selected.transform.position = StateInfo.BuildingStartPos;
            ResetMovement();
        }
    }

    private void ResetMovement()
    {
        Selected.ResetBuildingPlacementIndication();
        // The building is reparented under the world's Base/Building object, whose local space
        // FixYpositionForBuilding works in.
        Selected.transform.parent = GameObject.FindGameObjectWithTag("world").transform.FindChild("Base/Building").transform;
        FixYpositionForBuilding(Selected.Item, Selected.transform);
        SetState(BuildingInteractionState.SelectionActive);
        HideConfirm();
        OpenSelectedBuildingMenu();
    }

    // Functions ______________________________________________________________________________________________________

    public void PlaceNewBuilding(GameObjectId buildingId)
    {
        //Create random location for new building
        var newWorldObject = new ClientWorldObject
        {
            BaseId = World.Instance.CurrentBase.Id,
            ObjectId = buildingId,
            UserId = UserObject.MyUser.Id,
            StartTime = Server.TimeStamp,
            AssignedWorkers = 1,
            InternalLevel = 1
        };
        // The candidate's Bounds are written before the null check, but on failure the object is
        // discarded anyway.
        var bounds = GetRandomFreeLocation(World.Instance.CurrentBase, newWorldObject);
        newWorldObject.Bounds = bounds;

        // The cast to object forces a reference comparison, bypassing any == overload on Bounds.
        if ((object)bounds == null)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(112), HudAlertType.Info);
            return;
        }

        // A new building goes straight to Placing with the confirm widget shown. Pressing it again
        // enters Moving through the first branch of OnPressDown.
        SetState(BuildingInteractionState.Placing);
        var newBuildingObject = Building.Instance.AddNewBuilding(newWorldObject, true);
        LastSelected = Selected;
        Selected = newBuildingObject.GetComponent<PlayerBuildingObject>();
        // ShowConfirm and ShowTimer position themselves from PendingSelection, so it must point at
        // the new building.
        StateInfo.PendingSelection = Selected;
        Selected.GridMesh.gameObject.SetActive(true);
        MoveSelectionToPosition(new Point(newWorldObject.Bounds.Min.X, newWorldObject.Bounds.Min.Y));
        World.Instance.MoveCameraToPositionAndReveal(false, newWorldObject.Bounds.Min.X, newWorldObject.Bounds.Min.Y, 22f, true);
        ShowConfirm();
    }

    public void FixYpositionForBuilding(ClientWorldObject item, Transform trans)
    {
        ClientBase clientBase;
        // The base is looked up among the user's own bases first, and in BaseInteractionPool
        // otherwise.
        if (UserObject.MyUser.Bases.Any(x => x.Id == item.BaseId))
        {
            clientBase = UserObject.MyUser.Bases.First(x => x.Id == item.BaseId);
        }
        else
        {
            clientBase = BaseInteractionPool.GetClientBaseByBaseId(item.BaseId);
        }
        const float factor = 25;
        var obstacleFixer = 0f;
        if (item.IsObstacle())
        {
            obstacleFixer = 0.2f;
        }

        //Y has to be changed depending on the location of the building on map
        var startY = factor +
            (Mathf.Abs(clientBase.Bounds.Min.X - (item.Bounds.Max.X - (item.Size().X * 0.5f))) + Mathf.Abs(clientBase.Bounds.Max.Y - (item.Bounds.Max.Y - (item.Size().Y * 0.5f)))) * 0.3f
            - obstacleFixer;

        trans.localPosition = new Vector3(trans.localPosition.x, startY, trans.localPosition.z);
    }

    public Bounds GetRandomFreeLocation(OwnBase worldBase, ClientWorldObject worldObject)
    {
        if (worldBase.WorldObjects == null)
        {
            // Without loaded objects no collision test is possible, so the method throws instead
            // of returning null.
            throw new System.Exception("Base objects have not been loaded");
        }

        var newWorldObjectSize = GetWorldObjectTileSize(worldObject);

        // Seeded from the current millisecond, so two calls within the same millisecond of
        // different seconds repeat the same start cell.
        var rnd = new System.Random(System.DateTime.Now.Millisecond);
        // The start cell is random within [Min, Max) on each axis, since Next excludes its upper
        // bound.
        var x = rnd.Next(worldBase.Bounds.Min.X, worldBase.Bounds.Max.X);
        var z = rnd.Next(worldBase.Bounds.Min.Y, worldBase.Bounds.Max.Y);

        // Scans every cell once, row by row, starting at the random cell. x advances every step
        // and wraps to Min.X, and z advances once per row and wraps to Min.Y. In total (Max.X -
        // Min.X) times (Max.Y - Min.Y) candidates are tried, and worldObject.Bounds is left at the
        // last one tried.
        for (var i = worldBase.Bounds.Min.Y; i < worldBase.Bounds.Max.Y; i++)
        {
            for (var j = worldBase.Bounds.Min.X; j < worldBase.Bounds.Max.X; j++)
            {
                worldObject.Bounds = new Bounds(x, z, newWorldObjectSize);

                //Check if there is space for the building
                if (IsWorldObjectAtValidSpot(worldBase, worldObject))
                {
                    return worldObject.Bounds;
                }

                x++;
                if (x >= worldBase.Bounds.Max.X)
                {
                    x = worldBase.Bounds.Min.X;
                }
            }

            z++;
            if (z >= worldBase.Bounds.Max.Y)
            {
                z = worldBase.Bounds.Min.Y;
            }
        }

        // No free space found
        return null;
    }

    public bool IsWorldObjectAtValidSpot(OwnBase worldBase, ClientWorldObject newWorldObject)
    {
        // Works on a clone expanded by BuildingMinDistanceTiles, so a margin is required both to
        // the base edge and to every other object, and the object's own Bounds are untouched.
        var minMaxBounds = newWorldObject.Bounds.Clone();
        minMaxBounds.AddTiles(GameSettings.BuildingMinDistanceTiles);
        if (!worldBase.Bounds.Contains(minMaxBounds))
        {
            return false;
        }
        // Units are ignored for collisions; only buildings, obstacles and other non-unit objects
        // block placement.
        foreach (var worldObject in worldBase.WorldObjects.Where(p => p.IsUnit() == false).ToList())
        {
            //check if it is the same item as the object we are placing
            if (newWorldObject.Id == 0 || worldObject.Id != newWorldObject.Id)
            {
                if (minMaxBounds.Intersects(worldObject.Bounds))
                {
                    return false;
                }
            }
        }

        //no collision found
        return true;
    }

    /// <summary>
    /// An object that is neither an obstacle nor a building gets a 0x0 size.
    /// </summary>
    public TileSize GetWorldObjectTileSize(ClientWorldObject worldObject)
    {
        var tileSize = new TileSize(0, 0);
        if (worldObject.IsObstacle())
        {
            var description = Jalberel.Shared.Globals.GameObjects.Obstacles[worldObject.ObjectId];
            tileSize.X = description.TilesX;
            tileSize.Y = description.TilesY;
        }
        else if (worldObject.IsBuilding())
        {
            var description = Jalberel.Shared.Globals.GameObjects.Buildings[worldObject.ObjectId];
            tileSize.X = description.TileSize.X;
            tileSize.Y = description.TileSize.Y;
        }

        return tileSize;
    }

    public void ResetSelection()
    {
        // Stops the looping building sound started by OpenSelectedBuildingMenu, then clears the
        // state, menus, timer and confirm widget.
        AudioHandler.Instance.StopAudioChannel(AudioChannel.Fx);
        SetState(BuildingInteractionState.Idle);
        ResetUi();
        HideTimer();
        HideConfirm();

        if (Selected != null)
        {
            // A new building not yet saved (Id 0) is removed and destroyed, so an unconfirmed
            // placement never survives deselection.
            if (Selected.Item.Id == 0)
            {
                World.Instance.CurrentBase.BaseSceneObjects.Remove(Selected);
                Destroy(Selected.gameObject);
            }
            else
            {
                Selected.ResetBuildingVisuals();
            }
            Selected.GridMesh.gameObject.SetActive(false);

            LastSelected = Selected;
            Selected = null;
        }

        if (TutorialDeselect)
        {
            TutorialUtilityListeners.DeselectionRewind();
            TutorialDeselect = false;
        }
    }

    private void HideTimer()
    {
        _timerSprite.gameObject.SetActive(false);
    }

    private void ShowTimer()
    {
        // The indicator sits above the pending building: half the grid sprite's width to the side,
        // 10 units up, and one graph sprite height along z. It always restarts at the first
        // sprite.
        var offset = new Vector3(StateInfo.PendingSelection.GridSprite.GetUntrimmedBounds().size.x * 0.5f,10f, StateInfo.PendingSelection.GraphSprite.GetUntrimmedBounds().size.y * 1f);
        _timerSprite.transform.position = StateInfo.PendingSelection.GridSprite.transform.position + offset;
        _timerSprite.SetSprite("mover1");
        _timerSprite.gameObject.SetActive(true);
    }

    public void HideConfirm()
    {
        _confirm.gameObject.SetActive(false);
    }

    private void ShowConfirm()
    {
        // Same anchoring as the press indicator but 100 units up, so PendingSelection must be set
        // before this is called.
        var offset = new Vector3(StateInfo.PendingSelection.GridSprite.GetUntrimmedBounds().size.x * 0.5f, 100f, StateInfo.PendingSelection.GraphSprite.GetUntrimmedBounds().size.y * 1f);
        _confirm.position = StateInfo.PendingSelection.GridSprite.transform.position + offset;
        _confirm.gameObject.SetActive(true);

        // A valid spot shows Cancel and Apply side by side at x -2 and 2. An invalid spot shows
        // only Cancel, centred.
        if (StateInfo.BuildingCanBePlaced)
        {
            _cancelButton.localPosition = new Vector3(-2f, 0f, 0f);
            _applyButton.localPosition = new Vector3(2f, 0f, 0f);

            _cancelButton.gameObject.SetActive(true);
            _applyButton.gameObject.SetActive(true);
        }
        else
        {
            _cancelButton.transform.localPosition = new Vector3(0f, 0f, 0f);
            _cancelButton.gameObject.SetActive(true);
            _applyButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The confirm widget is not touched here; HideConfirm handles it separately.
    /// </summary>
    public void ResetUi()
    {
        foreach (var h in Hides)
        {
            h.hide();
        }

        CancelInvoke("DisplaySelectedBuildingMenuButtons");
    }

    public void OpenSelectedBuildingMenu()
    {
        AudioHandler.Instance.StopAudioChannel(AudioChannel.Fx);

        // Only saved buildings get a menu. A building whose first unlock level is above the user's
        // level shows an alert instead. An empty unlock list yields 0 and never blocks.
        if (Selected.Item.Id != 0)
        {
            var buildingUnlockLevel = Jalberel.Shared.Globals.GameObjects.Buildings[Selected.Item.ObjectId].UnlocksOneAtLevels.FirstOrDefault();
            if (buildingUnlockLevel > UserObject.MyUser.Level())
            {
                AlertsManager.Instance.Add(string.Format(LanguageManager.getText(346), buildingUnlockLevel), HudAlertType.Info);
                return;
            }

            if (Selected.Item.IsDamaged)
            {
                AudioHandler.Instance.FxManager.PlayOneShot("damaged_building_select", 1);
            }
            else
            {
                AudioHandler.Instance.FxManager.BuildingClickAndLoop(Selected.Item.ObjectId);
            }

            // An already open menu is hidden and refilled after a delay in the coroutine; a closed
            // one is shown and filled at once.
            var buildingMenu = _buildingButtons.GetComponent<Visibility>();
            //Minimized buttons and opens them again if already opened
            if (_buildingButtons.activeSelf)
            {
                StartCoroutine(OpenSelectedBuildingMenuTask(buildingMenu));
            }
            else
            {
                buildingMenu.show();
                DisplaySelectedBuildingMenuButtons();
            }
        }
    }
    IEnumerator OpenSelectedBuildingMenuTask(Visibility buttonVisibility)
    {
        buttonVisibility.hide();

        // The buttons are refilled only after this 0.3 s wait, so the old set stays in place while
        // the menu is hidden.
        yield return new WaitForSeconds(.3f);
        DisplaySelectedBuildingMenuButtons();
        buttonVisibility.show();

        // The grid is repositioned again after showing, because DisplaySelectedBuildingMenuButtons
        // changed which buttons are active.
        _buildingButtons.transform.Find("buttons").gameObject.GetComponent<UIGrid>().Reposition();

        yield return new WaitForSeconds(.3f);

        yield return null;


    }

    private void DisplaySelectedBuildingMenuButtons()
    {
        // HideAllButtons zeroes the button count, and every enableButton below adds one. Info is
        // deactivated and then re-enabled so it is counted too.
        HideAllButtons();
        _info.SetActive(false);
        _buildingButtons.transform.Find("Label").GetComponent<TextMeshPro>().text = string.Empty;

        // Falls back to the pending selection when nothing is selected yet, starting its selection
        // effect as SetSelection would.
        if (Selected == null && StateInfo.PendingSelection != null)
        {
            Selected = StateInfo.PendingSelection;
            Selected.GetComponent<SelectedBuildingEffects>().StartEffect();
        }

        var buildingLvl = Selected.Item.CurrentLevel();
        // Level 0 is shown as level 1 in the label and used as level 1 for repair pricing.
        if (buildingLvl == 0) buildingLvl = 1;
        // Seconds until the building is available; negative once it is finished.
        var buildingBuildTimeLeft = (int)(Selected.Item.AvailableFrom - Server.TimeStamp);
        enableButton(_info);

        if (Selected.isConstructed)
        {
            if (Selected.Item.IsDamaged)
            {
                //Enable Repair button
                enableButton(_repair);

                //Gold or resource
                var modifier = ServiceLocator<IModifierHandler>.Service;
                // Only the first repair cost entry is shown, while repairit checks the whole list.
                var repairCost = _gameBalanceHandler.RepairCosts(Selected.Item.ObjectId, buildingLvl, modifier)[0];
                var moneyDisplay = _repair.transform.Find("money").gameObject;
                var price = moneyDisplay.transform.Find("price").gameObject.GetComponent<TextMeshPro>();
                price.text = repairCost.Amount.ToString();
                // A zero cost replaces the number with localized text.
                if (repairCost.Amount == 0)
                {
                    price.text = LanguageManager.getText(86);
                }
                // Affordability is checked against Warehouse, whatever currency the sprite shows.
                price.color = repairCost.Amount > World.Instance.CurrentBase.GetResourceAmount(GameObjectId.Warehouse) ? Color.red : Color.white;
                moneyDisplay.GetComponent<UISprite>().spriteName = ClientSettings.CurrencySpriteNameMap[repairCost.Currency];
            }
            else
            {
                // Upgrade button
                if (Selected.Item.CurrentLevel() < Jalberel.Shared.Globals.GameObjects.Buildings[Selected.Item.ObjectId].MaxLevel)
                {
                    enableButton(_upgrade);
                }
                // Training button
                if (Selected.Item.GetCategory() == ObjectCategory.UnitProductionBuilding)
                {
                    enableButton(_training);
                }
                // View troops button
                if (Selected.Item.ObjectId == GameObjectId.CommandCenter)
                {
                    enableButton(_viewTroops);
                }
                // Explore button
                if (Selected.Item.ObjectId == GameObjectId.ExploringCamp)
                {
                    enableButton(_explore);
                }
                //Rest
                var method = new EventDelegate();
                var resource = string.Empty;
                switch (Selected.Item.ObjectId)
                {
                    case GameObjectId.CommandCenter:
                        {
                            if (UserObject.MyUser.HasAlliance)
                            {
                                enableButton(_alliance);
                            }
                            break;
                        }
                    case GameObjectId.ResearchCenter:
                        {
                            enableButton(_researchCenter);
                            break;
                        }
                    case GameObjectId.Refinery:
                        {
                            // Clearing before adding keeps repeated menu openings from stacking
                            // handlers on the same button.
                            _sellmoney.GetComponent<UIButton>().onClick.Clear();
                            method.Set(Selected.GetComponent<Refinery>(), "sell");
                            _sellmoney.GetComponent<UIButton>().onClick.Add(method);
                            enableButton(_sellmoney);
                            break;
                        }
                    case GameObjectId.Metalworks:
                        {
                            resource = ClientSettings.CurrencySpriteNameMap[Currency.Gold];
                            break;
                        }
                    case GameObjectId.Farm:
                        {
                            resource = ClientSettings.CurrencySpriteNameMap[Currency.Food];
                            break;
                        }
                    case GameObjectId.OilPump:
                        {
                            resource = ClientSettings.CurrencySpriteNameMap[Currency.Oil];
                            break;
                        }
                }
                // Only Metalworks, Farm and OilPump set a resource sprite, so only they get the
                // collect button, wired to the building's Collect.
                if (!string.IsNullOrEmpty(resource))
                {
                    var button = _collect.GetComponent<UIButton>();
                    _collect.GetComponent<UIButton>().transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = resource;
                    button.onClick.Clear();
                    method.Set(Selected.GetComponent<ResourceProductionBuilding>(), "Collect");
                    button.onClick.Add(method);
                    enableButton(_collect);
                }
            }
        }
        else if (Selected.myHuds != null)
        {
            var speedUpButtonPriceText = _speedup.transform.FindChild("price").GetComponent<TextMeshPro>();
            speedUpButtonPriceText.color = Colors.RemoveObstacleGoldPriceColor;
            if (buildingBuildTimeLeft > ClientSettings.SkipSpeedUpTimeLeftSeconds)
            {
                enableButton(_speedup);
                // A zero cost shows localized text in white, a cost above the user's Gold turns
                // red, and any other cost keeps the preset price color.
                var gemCost = _gameBalanceHandler.SpeedupCostCanBeFree(Selected.TimeLeftBasedOnOneCivilian()).Amount;
                speedUpButtonPriceText.text = gemCost.ToString();
                if (gemCost == 0)
                {
                    speedUpButtonPriceText.text = LanguageManager.getText(86);
                    speedUpButtonPriceText.color = Color.white;
                }
                else if (gemCost > UserObject.MyUser.Gold)
                {
                    speedUpButtonPriceText.color = Color.red;
                }
            }
            enableButton(_buildingCivilians);
            Selected.UpdateCivilianUi();
        }

        // Centres the row of 230-unit-wide slots: x = -230 * (n - 1) / 2. For example, 4 buttons
        // give -345, and a single button gives 0.
        _buildingButtons.transform.Find("buttons").localPosition = new Vector3(-230 * (_numUiBuildingButtons - 1) * 0.5f, 230f, 0f);
        _buildingButtons.transform.Find("buttons").gameObject.GetComponent<UIGrid>().Reposition();

        var buildingNameText = string.Empty;
        // Linear search by Id over the building definitions; if none matches, the name stays
        // empty.
        for (var i = 0; i < Jalberel.Shared.Globals.GameObjects.Buildings.Count; i++)
        {
            var building = Jalberel.Shared.Globals.GameObjects.Buildings.ElementAt(i);
            if (building.Value.Id == Selected.Item.ObjectId)
            {
                buildingNameText = LanguageManager.getText(building.Value.NameTextId);
                break;
            }
        }
        // The label is a localized format filled with the building name and level.
        _buildingButtons.transform.Find("Label").GetComponent<TextMeshPro>().text = string.Format(LanguageManager.getText(2237), buildingNameText, buildingLvl);
    }

    /// <summary>
    /// Every button must be enabled through this method, or the count used to centre the row falls
    /// out of step.
    /// </summary>
    private void enableButton(GameObject button)
    {
        button.SetActive(true);
        _numUiBuildingButtons += 1;
    }

    /// <summary>
    /// The obstacle menu shows only the obstacle button with its price. Its click handler is
    /// rebuilt on each opening, either as notEnough or as removeObs.
    /// </summary>
    public void OpenObstacleMenu()
    {
        _buildingButtons.GetComponent<Visibility>().show();
        HideAllButtons();
        _info.SetActive(false);
        _obstacle.SetActive(true);
        _obstacle.GetComponent<UIButton>().onClick.Clear();
        var pay = _obstacle.transform.Find("money").gameObject;
        var credits = _obstacle.transform.Find("credits").gameObject;
        var creditpay = _obstacle.transform.Find("creditPay").gameObject;
        var price = pay.transform.Find("price").gameObject.GetComponent<TextMeshPro>();
        pay.SetActive(false);
        credits.SetActive(false);
        creditpay.SetActive(false);
        // Only the first cost entry counts, and it is compared with Warehouse.
        var removalCost = Jalberel.Shared.Globals.GameObjects.Obstacles[Selected.Item.ObjectId].Costs[0].Amount;
        price.text = removalCost.ToString();
        if (removalCost > World.Instance.CurrentBase.GetResourceAmount(GameObjectId.Warehouse))
        {
            price.color = Color.red;
            var method = new EventDelegate();
            method.Set(this, "notEnough");
            _obstacle.GetComponent<UIButton>().onClick.Add(method);
        }
        else
        {
            price.color = Colors.UpgradeButtonPriceColor;
            var method = new EventDelegate();
            method.Set(this, "removeObs");
            _obstacle.GetComponent<UIButton>().onClick.Add(method);
        }
        pay.SetActive(true);
        // A single button needs no centring offset, so the row stays at x 0.
        _buildingButtons.transform.Find("buttons").localPosition = new Vector3(0f, 230f, 0f);
        _buildingButtons.transform.Find("buttons").gameObject.GetComponent<UIGrid>().Reposition();
        _buildingButtons.transform.Find("Label").gameObject.GetComponent<TextMeshPro>().text = LanguageManager.getText(287);
    }

    public void notEnough()
    {
        AlertsManager.Instance.Add(LanguageManager.getText(2339), HudAlertType.Info);
    }

    /// <summary>
    /// Requests removal and applies the result locally at once, without waiting for the server:
    /// first cost charged, reward and XP granted, then the object removed from both lists and
    /// destroyed.
    /// </summary>
    public void removeObs()
    {
        ClientRequestQueue.AddItem(new RemoveObstacleRequest(World.Instance.CurrentBase.Id, Selected.Item.Id), RemoveObstacleSuccess);
        var description = Jalberel.Shared.Globals.GameObjects.Obstacles[Selected.Item.ObjectId];
        var removalCost = description.Costs[0];
        World.Instance.CurrentBase.ReduceResources(new[] { removalCost }, 1, GoldChangeSource.None);
        var gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        World.Instance.CurrentBase.IncreaseResources(gameBalanceHandler.RemovedObstacleReward(description.Id), 1, GoldChangeSource.None);
        var xp = Jalberel.Shared.Globals.GameObjects.Obstacles[Selected.Item.ObjectId].Xp;
        UserObject.Instance.UserUiValues.UpdateExperience(xp);
        World.Instance.CurrentBase.WorldObjects.Remove(Selected.Item);
        World.Instance.CurrentBase.BaseSceneObjects.Remove(Selected);
        // Unity defers Destroy to the end of the frame, so ResetSelection below can still reach
        // Selected to clear it.
        Destroy(Selected.gameObject);
        _buildingButtons.GetComponent<Visibility>().hideInstantly();
        ResetSelection();

        AudioHandler.Instance.FxManager.PlayOneShot("upgrade_finish");
    }

    private void RemoveObstacleSuccess(Response response)
    {
    }

    private void buyCredits()
    {
        AlertsManager.Instance.Add(LanguageManager.getText(293), HudAlertType.Info);
    }

    /// <summary>
    /// Checks the full repair cost list with CanAfford. If affordable, it clears the damaged flag,
    /// charges, queues the request and deselects.
    /// </summary>
    public void repairit()
    {
        if (Selected == null)
        {
            return;
        }

        var modifier = ServiceLocator<IModifierHandler>.Service;
        var cost = _gameBalanceHandler.RepairCosts(Selected.Item.ObjectId, Selected.Item.CurrentLevel(), modifier);
        if (!World.Instance.CurrentBase.CanAfford(cost))
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2339), HudAlertType.Info);
            return;
        }

        Selected.SetDamaged(false);

        World.Instance.CurrentBase.ReduceResources(cost, 1, GoldChangeSource.None);
        ClientRequestQueue.AddItem(new RepairBuildingRequest(World.Instance.CurrentBase.Id, Selected.Item.Id), RepairBuildingSuccess, null, Selected);
        ResetSelection();

        AudioHandler.Instance.FxManager.PlayOneShot("repair");
    }

    private void RepairBuildingSuccess(Response response)
    {
    }
   
    /// <summary>
    /// Every menu button except _info is deactivated; callers deactivate _info themselves. The
    /// count resets so the next enableButton calls start from zero.
    /// </summary>
    public void HideAllButtons()
    {
        _collect.SetActive(false);
        _sellmoney.SetActive(false);
        _alliance.SetActive(false);
        _requesttroops.SetActive(false);
        _training.SetActive(false);
        _viewTroops.SetActive(false);
        _explore.SetActive(false);
        _researchCenter.SetActive(false);
        _upgrade.SetActive(false);
        _repair.SetActive(false);
        _speedup.SetActive(false);
        _abort.SetActive(false);
        _obstacle.SetActive(false);
        _buildingCivilians.SetActive(false);
        _numUiBuildingButtons = 0;
    }
}
