/*
 * Drives the screen where the player plans and sends an attack from their current base to another
 * player's base or to a resource tile. AttackFromBaseInteraction loads the target and opens the
 * planning view, which fills the attacker panel, the defender panel and a grid of the current
 * base's units. The select and deselect handlers move units one at a time between the _baseUnits
 * and _selectedUnits counts and refresh the labels and the travel estimate. apply checks the
 * selection and the free movement slots, then SendAttack queues the request and close tears the
 * view down. Attack ids arrive later in CreateAttackSuccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using GameAnalyticsSDK;
using Newtonsoft.Json.Linq;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using TMPro;
using UnityEngine;

public class Attack : MonoBehaviour
{
    #region Public Fields

    /// <summary>
    /// Singleton set in Awake. Only the first instance is stored; later instances log a warning but
    /// do not replace it.
    /// </summary>
    public static Attack Instance;

    #endregion

    #region Serialized Private Fields

    [SerializeField]
    private GameObject
        DefenceItem; // Reference to the prefab used to show that a player has a certain turret. Is used for instantiation at runtime

    /// <summary>
    /// Horizontal offset between defence icons: each distinct building type is placed one spacing
    /// further right, e.g. the third type sits 2 * 210 = 420 right of the prefab's own position.
    /// </summary>
    [SerializeField] private int DefenceGridSpacing = 210;
    #endregion

    #region Private Fields

    /// <summary>
    /// Count of each defensive building type on the target player base. It is rebuilt on each
    /// planning view and is read back when the count labels are filled.
    /// </summary>
    private readonly Dictionary<GameObjectId, int> _defendingBuildings = new Dictionary<GameObjectId, int>();

    /// <summary>
    /// Units chosen for the attack, per type. Keys are removed once their count drops to zero, so
    /// Any() and Count reflect real selections.
    /// </summary>
    private readonly Dictionary<GameObjectId, int> _selectedUnits = new Dictionary<GameObjectId, int>();
    /// <summary>
    /// Defender entry for the attack's player list. It is filled by the target information methods
    /// before SendAttack reads it.
    /// </summary>
    private readonly ClientUser _targetUser = new ClientUser();

    /// <summary>
    /// Remaining selectable units per type. Entries stay in the dictionary even after their count
    /// reaches zero.
    /// </summary>
    private Dictionary<GameObjectId, int>
        _baseUnits = new Dictionary<GameObjectId, int>(); // Units in where the player is attacking from

    private OwnBase _baseFrom;

    private Visibility _bottomPanel;
    private Visibility _defencePanel;

    private TextMeshPro _attackingTroopsCount;
    private TextMeshPro _estimate;

    private GameObject _attackConfirm;
    private GameObject _attackerUi;
    private GameObject _defenderUi;
    private GameObject _noUnits;
    private GameObject _selectedSoldierItem;
    private GameObject _soldierItem;

    private Transform _existingDefenceGrid;
    private Transform _existingUnitsGrid;
    private Transform _selectedGrid;

    private Transform _attackUiObject;

    /// <summary>
    /// Whether the AttackWarning object was active when planning began. close uses it to decide
    /// whether that object is named when the UI is restored.
    /// </summary>
    private bool _attackWarningCond;
    private bool _isGeneralSelected;

    private ClientBase _targetBase;
    private Vignette _vignette;

    #endregion

    /// <summary>
    /// True from ShowPlanAttackView until close.
    /// </summary>
    public bool IsInPlanningView { get; set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Caches the attack screen's parts by hierarchy path. Each path must match the scene
        // exactly, or the later member accesses on these references fail.
        _attackUiObject = Init.Instance.UiObjectsRoot.FindChild("AttackScreen");
        _attackerUi = _attackUiObject.FindChild("Attacking").gameObject;
        _defenderUi = _attackUiObject.FindChild("Defending").gameObject;
        _bottomPanel = _attackUiObject.FindChild("BottomPanel").GetComponent<Visibility>();
        _defencePanel = _attackUiObject.FindChild("Defending/DefencePanel").GetComponent<Visibility>();
        _attackConfirm = _attackUiObject.FindChild("confirm/attack").gameObject;
        _soldierItem = _attackUiObject.FindChild("BottomPanel/frame/grid/_item").gameObject;
        _selectedSoldierItem = _attackUiObject.FindChild("Attacking/SelectedTroops/selected/grid/_item").gameObject;
        _noUnits = _attackUiObject.FindChild("BottomPanel/frame/nounits").gameObject;
        _estimate = _attackUiObject.FindChild("estimate").GetComponent<TextMeshPro>();

        _selectedGrid = _attackUiObject.FindChild("Attacking/SelectedTroops/selected/grid");
        _existingUnitsGrid = _attackUiObject.FindChild("BottomPanel/frame/grid");

        _attackingTroopsCount = _attackUiObject.FindChild("Attacking/SelectedTroops/troopCountSelected").GetComponent<TextMeshPro>();

        _existingDefenceGrid = _defencePanel.transform.FindChild("frame/grid");

        _vignette = Init.Instance.mainCamera.GetComponent<Vignette>();

        // Each pair gives how an element is hidden and its path. The list is registered under the
        // AttackView group, which ShowPlanAttackView hides and close shows again.
        List<KeyValuePair<VisibilityType, string>> hideables = new List<KeyValuePair<VisibilityType, string>>
        {
            new KeyValuePair<VisibilityType, string>(VisibilityType.PlayTween, "Alliance/allianceSlider/slider"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "Alliance"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.Visibility, "MenuBtn"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "MenuPanel"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "Level"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "UserResources"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "ShopBtn"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "BaseListPanel"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "AttackWarning"),
            new KeyValuePair<VisibilityType, string>(VisibilityType.GameObject, "AchievementBtn")
        };

        UIManager.Instance.RegisterHidables(HidableGroupType.AttackView, hideables);
    }

    public void AttackFromBaseInteraction(int targetBaseId)
    {
        // The base arrives through a callback. A null result shows an alert and the view is not
        // opened; otherwise the target is stored before the view reads it.
        WorldBaseManager.Instance.Repository.GetClientBase(targetBaseId, delegate(ClientBase clientBase)
        {
            if (clientBase == null)
            {
                AlertsManager.Instance.Add(LanguageManager.getText(321), HudAlertType.Info, HudAlertDuration.Normal);
                return;
            }

            BaseInteractionPool.UpdateInteraction(clientBase);
            _targetBase = clientBase;
            ShowPlanAttackView();
        });
    }

    /// <summary>
    /// Order matters here. The warning state is captured before HideUi hides it, and _baseFrom is
    /// set before SetEstimatedTime and GetTravelTime use it. Base ground and objects are set up
    /// only inside the game-state transition callback, and the UI appears after a one-second delay.
    /// </summary>
    private void ShowPlanAttackView()
    {
        Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").gameObject.GetComponent<TroopMovementNotification>().HidePopupWindow();
        Scrolling.Instance.CanScroll = false;
        _vignette.enabled = true;
        IsInPlanningView = true;

        _attackWarningCond = Init.Instance.UiObjectsRoot.FindChild("AttackWarning").gameObject.activeSelf;

        // Shows the sum of _selectedUnits, which close empties, so a fresh planning view normally
        // starts at 0.
        _attackingTroopsCount.text = GetSelectedUnitCount().ToString();

        _baseFrom = World.Instance.CurrentBase;

        _defencePanel.show();
        _bottomPanel.show();

        GetAttackerInfo();

        SetupOwnUnits();

        if (_targetBase.BaseType == BaseType.PlayerBase) // Attacking a player base
        {
            SetAttackOnBaseInformation();
            SetAttackOnBaseDefensiveBuildings();
        }
        else // Attacking a resource
        {
            SetAttackOnResrourceTileInformation();
            SetAttackOnResourceTileDefendingUnits();
        }

        UIManager.Instance.HideUi(HidableGroupType.AttackView);
        // The camera is moved to the target base's coordinates before the transition loads its
        // ground and objects.
        World.Instance.MoveCameraToPositionAndReveal(false, _targetBase.X(), _targetBase.Y(), 30, true);

        // First ensure the ground and objects are loaded ONTOP of the defending player's base before entering game state
        GameStateManager.TransitionToGameState(GameState.AttackScreen, delegate
        {
            WorldBaseManager.Instance.SetupGround(_targetBase);
            WorldBaseManager.Instance.SetupBaseObjects(_targetBase);
            ViewManager.Instance.CloseBaseInfo();
        });

        SetEstimatedTime();
        StartCoroutine(ShowUis());
    }

    /// <summary>
    /// Builds one grid item per unit type available in the current base. Each item is named with
    /// the numeric type id so that select and deselect can recover the id from the name and find
    /// the item again.
    /// </summary>
    private void SetupOwnUnits()
    {
        // ClearSetup removes the previous items and empties the old dictionary before the new one
        // replaces it.
        ClearSetup();

        _baseUnits = World.Instance.CurrentBase.AvailableUnitsByTypeOwnedByBaseOwner();

        foreach (KeyValuePair<GameObjectId, int> kvp in _baseUnits)
        {
            GameObjectId objId = kvp.Key;
            int count = kvp.Value;

            GameObject go = Instantiate(_soldierItem, Vector3.zero, Quaternion.identity) as GameObject;
            go.name = ((int) objId).ToString(); // find easily from tag
            go.transform.SetParent(_existingUnitsGrid);
            go.transform.localScale = _soldierItem.transform.localScale;
            go.SetActive(true);

            AttackItemObject attackItemObj = go.GetComponent<AttackItemObject>();
            attackItemObj.load(objId, count);
        }

        _existingUnitsGrid.GetComponent<UIGrid>().repositionNow = true;

        // The "no units" message is shown only when the base has no unit types at all.
        _noUnits.SetActive(!_baseUnits.Any());
    }

    private void ClearSetup()
    {
        // The child named "_item" is the inactive template that new items are cloned from, so it
        // is kept.
        foreach (Transform child in _existingUnitsGrid.transform)
        {
            if (child.gameObject.name != "_item")
            {
                Destroy(child.gameObject);
            }
        }

        _baseUnits.Clear();
    }

    private void GetAttackerInfo()
    {
        Transform alliance = _attackerUi.transform.FindChild("Alliance");
        Transform baseName = _attackerUi.transform.FindChild("BaseName");

        // With an alliance, the base name is moved 50 below the alliance label, e.g. alliance at y
        // = 100 puts the base name at y = 50. Without one, the base name takes the alliance
        // label's place.
        if (UserObject.MyUser.HasAlliance)
        {
            baseName.gameObject.transform.localPosition = new Vector3(baseName.transform.localPosition.x, alliance.transform.localPosition.y - 50);
            alliance.gameObject.SetActive(true);
            alliance.GetComponent<TextMeshPro>().text = UserObject.MyUser.Alliance.Name;
        }
        else
        {
            baseName.gameObject.transform.localPosition = new Vector3(baseName.transform.localPosition.x, alliance.transform.localPosition.y);
            _attackerUi.transform.FindChild("Alliance").gameObject.SetActive(false);
        }

        _attackerUi.transform.FindChild("Player").GetComponent<TextMeshPro>().text = UserObject.MyUser.Name;
        _attackerUi.transform.FindChild("LevelBadge/Label").GetComponent<TextMeshPro>().text = UserObject.MyUser.Level().ToString();
        _attackerUi.transform.FindChild("BaseName").GetComponent<TextMeshPro>().text = World.Instance.CurrentBase.Name;
    }

    /// <summary>
    /// Fills the defender panel for a player base. The cast to ClientPlayerBase relies on the
    /// caller having checked that BaseType is PlayerBase.
    /// </summary>
    private void SetAttackOnBaseInformation()
    {
        _targetUser.Name = _targetBase.UserName();
        _targetUser.Id = _targetBase.UserId;

        Transform alliance = _defenderUi.transform.FindChild("Alliance");
        Transform baseName = _defenderUi.transform.FindChild("BaseName");

        _defenderUi.transform.FindChild("Alliance").gameObject.SetActive(false);
        _defenderUi.transform.FindChild("BaseName").gameObject.SetActive(true);
        _defenderUi.transform.FindChild("DefencePanel/DefenceStructures").gameObject.SetActive(true);

        _defenderUi.transform.FindChild("LevelBadge").gameObject.SetActive(true);
        ClientPlayerBase clientPlayerBase = (ClientPlayerBase) _targetBase;

        _targetUser.AllianceId = clientPlayerBase.AllianceId;

        _defenderUi.transform.FindChild("DefencePanel/DefenseTroops").transform.localPosition = new Vector3(0, -20, 0);
        // Same layout rule as the attacker panel: an alliance pushes the base name 50 down, and no
        // alliance lets the base name take the alliance's row.
        if (clientPlayerBase.AllianceId == GameSettings.NoAllianceId)
        {
            baseName.gameObject.transform.localPosition = new Vector3(baseName.transform.localPosition.x, alliance.transform.localPosition.y);
        }
        else
        {
            baseName.gameObject.transform.localPosition = new Vector3(baseName.transform.localPosition.x, alliance.transform.localPosition.y - 50);
            _defenderUi.transform.FindChild("Alliance").gameObject.SetActive(true);
            _defenderUi.transform.FindChild("Alliance").GetComponent<TextMeshPro>().text = clientPlayerBase.AllianceName;
        }

        _defenderUi.transform.FindChild("Player").GetComponent<TextMeshPro>().text = clientPlayerBase.UserName;
        _defenderUi.transform.FindChild("BaseName").GetComponent<TextMeshPro>().text = clientPlayerBase.Name;
        // The level is derived from the base's XP through the balance handler, not read as a
        // stored level.
        _defenderUi.transform.FindChild("LevelBadge/Label").GetComponent<TextMeshPro>().text = ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(clientPlayerBase.Xp).ToString();
    }

    /// <summary>
    /// Creates one icon per distinct defensive building type and then writes how many of each type
    /// the target base has.
    /// </summary>
    private void SetAttackOnBaseDefensiveBuildings()
    {
        _defendingBuildings.Clear();

        if (_targetBase.BaseType != BaseType.PlayerBase)
        {
            return;
        }

        foreach (ClientWorldObject building in _targetBase.Buildings())
        {
            if (GameObjects.Buildings[building.ObjectId].Category == ObjectCategory.DefenseBuilding)
            {
                // The first defensive building always adds a new entry; later ones either bump an
                // existing count or add a new type.
                if (_defendingBuildings.Count < 1)
                {
                    _defendingBuildings.Add(building.ObjectId, 1);
                }
                else
                {
                    if (_defendingBuildings.ContainsKey(building.ObjectId))
                    {
                        _defendingBuildings[building.ObjectId] += 1;
                        // A repeated type only increments its count and skips creating another
                        // icon, so each type gets exactly one icon.
                        continue;
                    }
                    else
                    {
                        _defendingBuildings.Add(building.ObjectId, 1);
                    }
                }

                GameObject prefab = Instantiate(DefenceItem, Vector3.zero, Quaternion.identity) as GameObject;

                prefab.name = building.ObjectId.ToString();
                prefab.transform.SetParent(_existingDefenceGrid);
                // The icon's x position is taken from the number of distinct types so far: the
                // first type gets offset 0, the second one spacing, and so on.
                prefab.transform.localPosition = DefenceItem.transform.localPosition + new Vector3(((_defendingBuildings.Count - 1) * DefenceGridSpacing), 0, 0);
                prefab.transform.localScale = DefenceItem.transform.localScale;
                prefab.transform.FindChild("char").GetComponent<UISprite>().spriteName = (int) building.ObjectId + "_shop";
                prefab.transform.FindChild("bg").GetComponent<UISprite>().width = 238;
                prefab.transform.FindChild("bg").GetComponent<UISprite>().height = 214;
            }

            _existingDefenceGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        foreach (Transform defensePrefab in _existingDefenceGrid)
        {
            if (defensePrefab.gameObject.activeSelf)
            {
                TextMeshPro count = defensePrefab.FindChild("count").GetComponent<TextMeshPro>();
                // Each icon was named with the enum name of its type, so parsing the name back
                // gives the key for the count, e.g. three turrets of one type show "3".
                int countInt = _defendingBuildings[(GameObjectId) Enum.Parse(typeof(GameObjectId), defensePrefab.name)];
                count.text = countInt.ToString();
            }
        }
    }

    /// <summary>
    /// Fills the defender panel for a resource tile. The player label shows the tile's name;
    /// BaseName, DefenceStructures, LevelBadge and DefenseTroops end up hidden, since each is
    /// deactivated after any earlier activation.
    /// </summary>
    private void SetAttackOnResrourceTileInformation()
    {
        _targetUser.Name = _targetBase.UserName();
        _targetUser.Id = _targetBase.UserId;

        _defenderUi.transform.FindChild("Alliance").gameObject.SetActive(false);
        _defenderUi.transform.FindChild("BaseName").gameObject.SetActive(true);
        _defenderUi.transform.FindChild("DefencePanel/DefenceStructures").gameObject.SetActive(true);

        _defenderUi.transform.FindChild("LevelBadge").gameObject.SetActive(true);

        _defenderUi.transform.FindChild("BaseName").gameObject.SetActive(false);
        _defenderUi.transform.FindChild("DefencePanel/DefenceStructures").gameObject.SetActive(false);
        _defenderUi.transform.FindChild("LevelBadge").gameObject.SetActive(false);

        _defenderUi.transform.FindChild("Player").GetComponent<TextMeshPro>().text = _targetBase.Name();

        _defenderUi.transform.FindChild("DefencePanel/DefenseTroops").transform.localPosition = new Vector3(0, 166, 0);

        _defenderUi.transform.FindChild("DefencePanel/DefenseTroops").gameObject.SetActive(false);
    }

    private void SetAttackOnResourceTileDefendingUnits()
    {
    }

    /// <summary>
    /// Removes every defence icon so that the next planning view builds a fresh set.
    /// </summary>
    private void DestroyDefenderTurrets()
    {
        foreach (Transform child in _existingDefenceGrid.transform)
        {
            Destroy(child.gameObject);
        }
    }

    #region Hide/Show

    /// <summary>
    /// Waits one second before showing the attack screen and its confirm button.
    /// </summary>
    private IEnumerator ShowUis()
    {
        yield return new WaitForSeconds(1f);
        _attackUiObject.gameObject.SetActive(true);

        _attackConfirm.SetActive(true);
    }

    /// <summary>
    /// Undoes the planning view: the defence icons, vignette, screen and selections are removed,
    /// hidden UI is shown again and scrolling is re-enabled. ShowUi receives "MenuPanel", and
    /// "AttackWarning" is named only when that warning was inactive when planning began.
    /// </summary>
    public void close()
    {
        DestroyDefenderTurrets();
        _vignette.enabled = false;
        _attackUiObject.gameObject.SetActive(false);
        UIManager.Instance.ShowUi(HidableGroupType.AttackView, new[] { "MenuPanel", _attackWarningCond ? string.Empty : "AttackWarning" });
        Clear();
        IsInPlanningView = false;
        Scrolling.Instance.CanScroll = true;
        Init.Instance.mainCamera.GetComponent<Cam>().ChangeZoom(100f);
    }

    #endregion

    #region Units Selection

    /// <summary>
    /// Moves one unit of the clicked type from the available grid to the selected grid. Clicks
    /// whose hit object is not named "frame" are ignored.
    /// </summary>
    public void select()
    {
        if (UICamera.lastHit.transform.name != "frame")
        {
            return;
        }

        GameObject soldierItem = UICamera.lastHit.collider.gameObject;
        // The type id is read from the first two characters of the item's name, which
        // SetupOwnUnits set to the numeric id.
        GameObjectId objId = (GameObjectId) int.Parse(soldierItem.name.Substring(0, 2));

        if (_baseUnits[objId] <= 0)
        {
            return;
        }

        // A new type enters the dictionary with 0 and plays the add sound. The zero count then
        // triggers creation of its selected-grid item below.
        if (!_selectedUnits.ContainsKey(objId))
        {
            _selectedUnits.Add(objId, 0);
            AudioHandler.Instance.FxManager.PlayOneShot("ui_add_troop_swish");
        }

        GameObject go;
        // The first unit of a type clones the selected-item template, gives it the same name and
        // copies the sprite. Later units reuse that item, found by name.
        if (_selectedUnits[objId] == 0)
        {
            go = Instantiate(_selectedSoldierItem, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.parent = _selectedGrid;
            go.transform.localScale = Vector3.one;
            go.transform.position = Vector3.zero; // reset position after parenting
            go.name = soldierItem.name;
            go.SetActive(true);

            UISprite currentSprite = go.transform.FindChild("char").gameObject.GetComponent<UISprite>();
            UISprite attackItemSprite = soldierItem.transform.FindChild("char").gameObject.GetComponent<UISprite>();

            currentSprite.atlas = attackItemSprite.atlas;
            currentSprite.spriteName = attackItemSprite.spriteName;
        }
        else
        {
            go = _selectedGrid.Find(soldierItem.name).gameObject;
        }

        TextMeshPro itemCount = go.transform.FindChild("count").gameObject.GetComponent<TextMeshPro>();
        TextMeshPro countInSelectionList = soldierItem.transform.FindChild("count").gameObject.GetComponent<TextMeshPro>();

        // Example: with 3 available and 0 selected, one click gives 2 and 1; after the third click
        // the count is 0 and the source item is deactivated.
        _baseUnits[objId] -= 1;
        _selectedUnits[objId] += 1;

        countInSelectionList.text = _baseUnits[objId].ToString();
        itemCount.text = _selectedUnits[objId].ToString();

        if (_baseUnits[objId] == 0) // cant select more so dissable button
        {
            soldierItem.GetComponent<UIButton>().gameObject.SetActive(false);
        }

        _attackingTroopsCount.text = GetSelectedUnitCount().ToString();

        _selectedGrid.gameObject.GetComponent<UIGrid>().repositionNow = true;
        _existingUnitsGrid.GetComponent<UIGrid>().repositionNow = true;
        SetEstimatedTime();
    }

    /// <summary>
    /// Reverses select for one unit: the clicked selected item and its source item share a name, so
    /// the source is found by that name.
    /// </summary>
    public void deselect()
    {
        GameObject soldierItem = UICamera.lastHit.collider.gameObject;
        GameObject unitToShow = _existingUnitsGrid.Find(soldierItem.name).gameObject;
        GameObjectId objId = (GameObjectId) int.Parse(soldierItem.name.Substring(0, 2));

        TextMeshPro itemCount = soldierItem.transform.Find("count").gameObject.GetComponent<TextMeshPro>();
        TextMeshPro countInSelectionList = unitToShow.transform.Find("count").gameObject.GetComponent<TextMeshPro>();

        _baseUnits[objId] += 1;
        _selectedUnits[objId] -= 1;

        countInSelectionList.text = _baseUnits[objId].ToString();
        itemCount.text = _selectedUnits[objId].ToString();

        // When the last unit of a type is returned, its selected item is destroyed and its key is
        // removed, keeping apply's empty check and the estimate correct.
        if (_selectedUnits[objId] == 0)
        {
            Destroy(soldierItem);
            _selectedUnits.Remove(objId);
        }

        // The source item, which select deactivated at zero, is re-enabled as soon as at least one
        // unit is available again.
        if (_baseUnits[objId] > 0) // can select more so activate button
        {
            unitToShow.GetComponent<UIButton>().enabled = true;
            unitToShow.GetComponent<UIButton>().gameObject.SetActive(true);
        }

        _attackingTroopsCount.text = GetSelectedUnitCount().ToString();

        _selectedGrid.gameObject.GetComponent<UIGrid>().repositionNow = true;
        _existingUnitsGrid.GetComponent<UIGrid>().repositionNow = true;

        SetEstimatedTime();
    }

    #endregion

    #region Sending Attack

    /// <summary>
    /// The analytics Start event is sent before validation, while Complete is sent only once the
    /// checks pass.
    /// </summary>
    public void apply()
    {
        if (_targetBase.BaseType == BaseType.PlayerBase)
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "AttackPlayerBase", _targetBase.Name);
        }
        else
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "AttackResource", _targetBase.NameAsResourceTile());
        }

        if (!_selectedUnits.Any())
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2818), HudAlertType.Info, HudAlertDuration.Long);
            return;
        }

        List<GraphicalBaseObject> goList = World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.RadioTower);

        // Each running movement uses one radio tower, so a new attack needs more towers than
        // movements, e.g. 2 towers with 2 movements is refused and 3 towers is allowed.
        if (goList.Count <= World.Instance.CurrentBase.GetNumMovements())
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2819), HudAlertType.Info, HudAlertDuration.Long);
            return;
        }

        if (_targetBase.BaseType == BaseType.PlayerBase)
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "AttackPlayerBase", _targetBase.Name);
        }
        else
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "AttackResource", _targetBase.NameAsResourceTile());
        }

        // SendAttack must run before close, because close clears _selectedUnits and the UI that
        // SendAttack depends on.
        SendAttack();
        AudioHandler.Instance.FxManager.PlayOneShot("send_attack");
        close();
    }

    private void SendAttack()
    {
        ClientAttack attack;

        // Arrival is departure plus GetTravelTime, so it depends on the slowest selected unit and
        // on the distance between the two bases.
        attack = new ClientAttack
        {
            DepartureTime = Server.TimeStamp,
            ArrivalTime = Server.TimeStamp + GetTravelTime(),
            SourceBase = _baseFrom,
            TargetBase = _targetBase,
            AttackType = AttackType.Normal,
            PlayersInAttack = new List<ClientUser> {UserObject.MyUser, _targetUser}
        };

        attack.SetUnits(_selectedUnits);

        // Destroy the graphical units
        WorldBaseManager.Instance.RemoveUnitsFromOwnBase(attack.AttackingItems);

        // The attack will be added to Troops.Attacks when the request was successful
        ClientRequestQueue.AddItem(new SendAttackRequest(attack), CreateAttackSuccess, null, attack);

        // Only attacks on player bases set the source base's JammerDate ten units before the
        // server timestamp and hide the current base's dome.
        if (attack.TargetBase.BaseType == BaseType.PlayerBase)
        {
            _baseFrom.JammerDate = Server.TimeStamp - 10;
            World.Instance.CurrentBase.BaseInteractionInstance.HideDome();
        }
    }

    /// <summary>
    /// Runs when the queued request succeeds. The attack comes back as the object passed to the
    /// queue, and the response data holds its new id.
    /// </summary>
    private void CreateAttackSuccess(Response response)
    {
        ClientAttack attack = (ClientAttack)response.QueueItem.PassedOnObject;
        int attackId = response.DataJToken.Value<int>();
        attack.Id = attackId;

        Troops.Attacks.Add(attack);

        // While the cloud animation plays, creating the movement is deferred to its completion
        // callback; otherwise the movement is created immediately.
        if (CloudAnimator.Instance.IsPlaying)
        {
            CloudAnimator.ActionWhenCompleted = delegate { Troops.Instance.CreateAttackMovement(attack); };
        }
        else
        {
            Troops.Instance.CreateAttackMovement(attack);
        }
    }

    #endregion

    /// <summary>
    /// Empties both unit dictionaries and destroys the active selected items. Inactive children,
    /// such as the template, are left in place.
    /// </summary>
    private void Clear()
    {
        _selectedUnits.Clear();
        _baseUnits.Clear();

        for (int i = 0; i < _selectedGrid.childCount; i++)
        {
            GameObject child = _selectedGrid.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                Destroy(child);
            }
        }
    }

    /// <summary>
    /// The travel time is always computed, but it is shown only when at least one type is available
    /// and at least one is selected; otherwise "-" is shown.
    /// </summary>
    private void SetEstimatedTime()
    {
        long timeInSeconds = GetTravelTime();

        if (_baseUnits.Count > 0 && _selectedUnits.Count > 0)
        {
            _estimate.text = string.Format(LanguageManager.getText(2944), FormatTime.format1(timeInSeconds));
        }
        else
        {
            _estimate.text = string.Format(LanguageManager.getText(2944), "-");
        }
    }

    /// <summary>
    /// Toggles general mode. The confirm label is reset to the white "Send" text first; turning the
    /// mode on needs a General unit in the current base, otherwise the flag reverts and an alert is
    /// shown. On success the label turns red with the "Supercharge" text.
    /// </summary>
    public void general()
    {
        _isGeneralSelected = !_isGeneralSelected;
        _attackConfirm.GetComponent<TextMeshPro>().text = LanguageManager.getText(2215); // Send
        _attackConfirm.GetComponent<TextMeshPro>().color = Color.white;
        if (!_isGeneralSelected)
        {
            return;
        }
        if (!World.Instance.CurrentBase.Units().Any(unit => unit.ObjectId == GameObjectId.General))
        {
            _isGeneralSelected = false;
            AlertsManager.Instance.Add(LanguageManager.getText(317), HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }
        _attackConfirm.GetComponent<TextMeshPro>().text = LanguageManager.getText(318); // Supercharge
        _attackConfirm.GetComponent<TextMeshPro>().color = Color.red;
    }

    /// <summary>
    /// Uses the speed of the slowest selected unit and the distance between the centres of the two
    /// bases' bounds.
    /// </summary>
    private long GetTravelTime()
    {
        IGameBalanceHandler gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        int speedInMsOfUnitsInAttack = gameBalanceHandler.GetSpeedOfSlowestUnit(_selectedUnits);
        long seconds = ServiceLocator<IGameBalanceHandler>.Service.GetTravelTime(_baseFrom.Bounds.Center, _targetBase.Bounds.Center,
            speedInMsOfUnitsInAttack);
        return seconds;
    }

    /// <summary>
    /// Sums the counts across all types, e.g. {A: 3, B: 2} gives 5.
    /// </summary>
    private int GetSelectedUnitCount()
    {
        int count = 0;
        foreach (GameObjectId objId in _selectedUnits.Keys)
        {
            count += _selectedUnits[objId];
        }

        return count;
    }
}
