/*
 * Holds the signed-in user's data and drives the HUD and world objects built from it. Awake
 * registers the static Instance, and Start caches the UI labels, colliders and world transforms
 * that the update and setup methods rely on, so those methods can't be used before Start has run.
 * MyUser is static state shared with the event handlers and managers. ParseBases converts its
 * bases to OwnBase objects, which SetupBases then casts, places and fills with buildings, while
 * the other methods push gold, mutagen and alliance changes into labels and refresh a base's
 * units.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Game.Alliance;
using Jalberel.Shared.Extensions;
using Jalberel.Shared.Models.Dto;
using TMPro;
using UnityEngine;

public class UserObject : MonoBehaviour
{
    public static UserObject Instance;
    /// <summary>
    /// Static, so the user's data is shared across classes. IsMe and IsMyAlliance read it and
    /// assume it has already been set.
    /// </summary>
    public static ClientMyUser MyUser;
    [HideInInspector] public Transform baseItem;
    [HideInInspector] public Transform baseGrid;
    [HideInInspector] public UIBase UserBaseUiValues;
    [HideInInspector] public UiUser UserUiValues;

    //Private
    private UISprite _moneyLevel;
    private TextMeshPro _mutagen;
    private TextMeshPro _resourcesMoney;
    private BoxCollider _allianceChat;
    private TextMeshPro _allianceNameLabel;
    private TextMeshPro _allianceSliderName;
    private TextMeshPro _resourcesGold;
    private TextMeshPro _resourcesMutagen;
    private TextMeshPro _unitMoneyLabel;

    #region PublicFunctions
    
    private Transform _worldObject;
    private Transform _gravelParent;
    private Transform _iconsParent;

    private Transform _baseGroundTemplate;
    private Transform _baseIconPrefab;
    /// <summary>
    /// Keeps the first UserObject as Instance; a second one logs an error and leaves the first in
    /// place.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }

    }

    /// <summary>
    /// Finds everything by fixed hierarchy paths and tags. A missing path makes FindChild return
    /// null, and the following GetComponent then throws. Init.Instance must already be set when
    /// this runs.
    /// </summary>
    public void Start()
    {
        var uiRoot = Init.Instance.UiObjectsRoot;
        // Both UI components are read from the same '/UI' object.
        UserBaseUiValues = GameObject.Find("/UI").GetComponent<UIBase>();
        UserUiValues = GameObject.Find("/UI").GetComponent<UiUser>();

        baseItem = uiRoot.FindChild("BaseListPanel/baseListCLONE/alphaPanel/BaseListGrid/baseItem");
        baseGrid = uiRoot.FindChild("BaseListPanel/baseListCLONE/alphaPanel/BaseListGrid");
        _allianceChat = uiRoot.FindChild("Alliance/allianceSlider/slider/tabs/chat/buttons/alliance").GetComponent<BoxCollider>();
        _allianceNameLabel = uiRoot.FindChild("Level/alliance/allianceLabel").GetComponent<TextMeshPro>();
        _allianceSliderName = uiRoot.FindChild("Alliance/allianceSlider/slider/allianceName").GetComponent<TextMeshPro>();

        _resourcesGold = uiRoot.FindChild("resourcesHud/Gold/label").GetComponent<TextMeshPro>();
        _resourcesMutagen = uiRoot.FindChild("resourcesHud/Mutagen/label").GetComponent<TextMeshPro>();
        _mutagen = uiRoot.FindChild("UserResources/mutagenMeterBG/mutagenLabel").GetComponent<TextMeshPro>();

        _worldObject = GameObject.FindGameObjectWithTag("world").transform;
        _gravelParent = _worldObject.FindChild("Base/Gravel");
        _iconsParent = _worldObject.FindChild("StrategyIcons");
        var container = GameObject.FindGameObjectWithTag("container").transform;
        _baseGroundTemplate = container.FindChild("BaseGround");
        // The base icon prefab is loaded once here and reused for every base that
        // CreateBaseGroundAndIcon builds.
        _baseIconPrefab = Resources.Load<Transform>("Prefabs/BaseIcon");
    }

    public void loadBaseUI()
    {
        UserBaseUiValues.UpdateOilValueUi();
        UserBaseUiValues.UpdateCiviliansUi();
    }

    public bool IsMe(int userId)
    {
        return userId == MyUser.Id;
    }

    /// <summary>
    /// Returns false whenever the user has no alliance, even if the stored alliance id equals
    /// allianceId.
    /// </summary>
    public bool IsMyAlliance(int allianceId)
    {
        return MyUser.HasAlliance && allianceId == MyUser.AllianceId;
    }

    public void UpdateGold(int gold)
    {
        // The filler gets the stored MyUser.Gold, the new amount and the gold label. The resources
        // HUD label below is set straight to the new value through Util.FormatComma.
        UserBaseUiValues.filler.add(MyUser.Gold, gold, UserUiValues.goldLabel);
        _resourcesGold.text = Util.FormatComma(Mathf.RoundToInt(gold));
    }

    public void UpdateMutagen(int mutagen)
    {
        UserBaseUiValues.filler.add(MyUser.Mutagen, mutagen, _mutagen);
        _resourcesMutagen.text = Util.FormatComma(Mathf.RoundToInt(mutagen));
    }

    /// <summary>
    /// If the user has an alliance, this enables the alliance chat collider, shows its 'active'
    /// child, fills both name labels and loads the alliance and its members. Otherwise it does the
    /// reverse and puts the no-alliance text in the slider. The alliance screen is refreshed in
    /// both cases.
    /// </summary>
    public void UpdateAllianceInfo()
    {
        if (MyUser.HasAlliance)
        {
            _allianceChat.enabled = true;
            _allianceChat.transform.FindChild("active").gameObject.SetActive(true);
            _allianceChat.transform.FindChild("deactive").gameObject.SetActive(false);

            _allianceNameLabel.text = MyUser.Alliance.Name;
            _allianceNameLabel.transform.parent.gameObject.SetActive(true);
            _allianceSliderName.text = MyUser.Alliance.Name;

            AllianceObject.Instance.SetCurrentAlliance(MyUser.Alliance);
            AllianceObject.Instance.InitializeMembers();
        }
        else
        {
            _allianceChat.enabled = false;
            _allianceChat.transform.FindChild("active").gameObject.SetActive(false);
            _allianceChat.transform.FindChild("deactive").gameObject.SetActive(true);

            _allianceNameLabel.transform.parent.gameObject.SetActive(false);
            _allianceSliderName.text = LanguageManager.getText((int)TID.TID_NO_ALLIANCE);
        }

        AllianceObject.Instance.UpdateTheScreen();
    }

    /// <summary>
    /// Builds three objects at the centre of the base's bounds: gravel under the base, a wall
    /// object and a clickable map icon. Width and height count tiles inclusively, so Min.X 10 and
    /// Max.X 14 give a width of 5, and the gravel and walls are scaled to 6.
    /// </summary>
    public void CreateBaseGroundAndIcon(OwnBase theBase)
    {
        var width = Mathf.Abs(theBase.Bounds.Min.X - theBase.Bounds.Max.X) + 1;
        var height = Mathf.Abs(theBase.Bounds.Min.Y - theBase.Bounds.Max.Y) + 1;
        var point = Map.GridToWorldPos(theBase.Bounds.Center);
        // Bottom base ground gravel
        var bottomBase = Instantiate(_baseGroundTemplate, Vector3.zero, _baseGroundTemplate.rotation) as Transform;
        bottomBase.name = theBase.BaseType + "_" + theBase.Id + "_" + theBase.X() + "x" + theBase.Y();
        bottomBase.SetParent(_gravelParent);
        bottomBase.position = point;
        // The position is first set in world space, then only the local height is overridden. The
        // gravel therefore stays at the grid centre at height 2; the walls use height 5 and the
        // icon uses 100.
        bottomBase.localPosition = new Vector3(bottomBase.localPosition.x, 2, bottomBase.localPosition.z);
        bottomBase.localScale = new Vector3(width + 1, 1, height + 1);
        // Bottom base walls
        var wallsPrefab = Resources.Load<GameObject>("Prefabs/WorldObjects/BaseWall1");
        var wallObject = (GameObject) Instantiate(wallsPrefab);
        wallObject.transform.SetParent(_gravelParent);
        wallObject.transform.position = point;
        wallObject.transform.localPosition = new Vector3(bottomBase.localPosition.x, 5, bottomBase.localPosition.z);
        // The walls are scaled on x and y, while the gravel is scaled on x and z.
        wallObject.transform.localScale = new Vector3(width + 1, height + 1, 1);

        var baseIcon = Instantiate(_baseIconPrefab, Vector3.zero, _baseIconPrefab.rotation) as Transform;
        baseIcon.name = "baseicon_" + theBase.Id;
        baseIcon.SetParent(_iconsParent);
        baseIcon.position = point;
        baseIcon.localPosition = new Vector3(baseIcon.localPosition.x, 100, baseIcon.localPosition.z);
        var interactionScript = baseIcon.FindChild("Icon").gameObject.GetComponent<BaseInteraction>();
        interactionScript.GetComponent<BoxCollider>().size = new Vector3(250, 150, 0.2f);
        interactionScript.SetupOwnPlayerBase(theBase);
        // Links the base model to the interaction script of its icon.
        theBase.BaseInteractionInstance = interactionScript;
    }

    /// <summary>
    /// Replaces each base in place with its OwnBase conversion. This must run before SetupBases,
    /// whose cast to OwnBase would otherwise throw.
    /// </summary>
    public void ParseBases()
    {
        for (int i = 0; i < MyUser.Bases.Count; i++)
        {
            var baseToConvert = MyUser.Bases[i];
            var ownBase = baseToConvert.ToOwnBase();
            MyUser.Bases[i] = ownBase;
        }
    }

    public void RefreshUnitsInBase(int baseId, List<ClientWorldObject> units)
    {
        // An unknown baseId leaves every base unchanged, but troop movements are still reloaded
        // below.
        var theBase = MyUser.Bases.FirstOrDefault(x => x.Id == baseId);
        if (theBase != null)
        {
            // Walks backwards so that removing an entry doesn't shift the entries not yet visited.
            // Every unit is removed and the given list is added, while buildings stay in place.
            for (int i = theBase.WorldObjects.Count - 1; i >= 0; i--)
            {
                var worldObject = theBase.WorldObjects[i];
                if (worldObject.IsUnit())
                {
                    theBase.WorldObjects.Remove(worldObject);
                }
            }
            theBase.WorldObjects.AddRange(units);
        }

        // Reload troops because new unit count might have affected attack numbers in UI
        Troops.Instance.ReloadTroopMovements();
    }

    /// <summary>
    /// Expects ParseBases to have run. For each base it sets the owner name, adds the base to the
    /// profile's list and builds its ground and icon. It then places every non-unit world object as
    /// a building and records it in BaseSceneObjects.
    /// </summary>
    public void SetupBases()
    {
        foreach (var theBase in MyUser.Bases)
        {
            var ownBase = (OwnBase) theBase;
            ownBase.UserName = MyUser.Name;
            PlayerProfile.Instance.AddBaseToUiList(ownBase.Id, ownBase);
            Instance.CreateBaseGroundAndIcon(ownBase);

            foreach (var worldObject in ownBase.WorldObjects)
            {
                if (worldObject.IsUnit())
                {
                    continue;
                }
                var loadedObject = Building.Instance.AddNewBuilding(worldObject, false);
                var obj = loadedObject.GetComponent<PlayerBuildingObject>();
                ownBase.BaseSceneObjects.Add(obj);
                // The height is corrected from the building's item after the object is created.
                GridPlacer.Instance.FixYpositionForBuilding(obj.Item, obj.transform);

                if (obj.Item.IsUnit())
                {
                    Units.Instance.SetGameStartVisibility(obj);
                }
            }
        }
    }
    #endregion
}
