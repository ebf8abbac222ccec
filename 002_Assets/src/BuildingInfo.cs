/*
 * Drives a building detail panel that shows either the current stats of a selected building or a
 * preview of its next upgrade. Initialize caches every bar and child widget once. InitInfoScreen
 * or InitUpgradeScreen then set the mode flag and the building, and InitScreen resets the panel,
 * picks bars for the building type, fills them, lays out the image and description, and shows the
 * panel. The shared _bars list is cleared and refilled on each open, so bars left from the
 * previous building are reset and hidden first. Upgrade mode also fills the cost labels, colors
 * them by affordability and shows the next level's build time.
 */
using System.Collections.Generic;
using Assets.Script.UI.InfoBars;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using TMPro;
using UnityEngine;

public class BuildingInfo : MonoBehaviour
{
    /// <summary>
    /// Shared vertical spacing that Initialize sets to DistanceBelowTextOnly and SetOtherValues
    /// uses to place the description under the bars; it is static, so every instance shares one
    /// value.
    /// </summary>
    public static int NextDistance;
    private HpBar _hpBar;
    private ValueBar _valueBar;
    private InfoText _oilAmountBar;
    private InfoText _foodAmountBar;
    private InfoText _metalAmountBar;
    private InfoText _productionSpeedBar;
    private InfoText _rangeBar;
    private InfoText _oilStorageBar;
    private InfoText _foodStorageBar;
    private InfoText _metalStorageBar;
    private InfoBar _attackAgainstVehicleBar;
    private InfoBar _attackAgainstInfantryBar;
    private InfoBar _attackAgainstAirBar;
    private InfoText _availableSlotsBar;
    private InfoText _potentialCiviliansInBuildingBar;
    private InfoText _currentCiviliansInBaseBar;
    private InfoText _potentialCiviliansInBaseBar;
    private InfoText _vaultBar;

    private ClientWorldObject _building;
    private GameObject _maxLevel;
    /// <summary>
    /// Bars shown for the current building, in display order; each bar's index is passed to
    /// Activate, so its position in this list decides its placement.
    /// </summary>
    private readonly List<IInfoTemplate> _bars = new List<IInfoTemplate>();

    private Visibility _thisVisibility;
    private Visibility _upgradeButton;
    private UISprite _image;
    private TextMeshPro _title;
    private TextMeshPro _description;
    private TextMeshPro _titleUpgrade;
    private TextMeshPro _time;
    private GameObject _currencyBg;
    private TextMeshPro _upgradeCost0;
    private TextMeshPro _upgradeCost1;
    /// <summary>
    /// Captured in Initialize so a cost label turned red for an unaffordable currency can be set
    /// back to its normal color on the next open.
    /// </summary>
    private Color _upgradeCostTextDefaultColor;

    /// <summary>
    /// Mode flag read by AddBars and passed to every bar's SetValues, so it must be set before
    /// InitScreen runs.
    /// </summary>
    private bool _isUpgrade;

    /// <summary>
    /// Attack bars get DistanceBelowBar as their spacing and all other bars get
    /// DistanceBelowTextOnly; see SetBarValues.
    /// </summary>
    public static readonly int DistanceBelowBar = 100;
    public static readonly int DistanceBelowTextOnly = 60;

    /// <summary>
    /// Must run before InitInfoScreen or InitUpgradeScreen, since every widget and bar those
    /// methods use is assigned only here. Each bar receives its scene path and resolves it in its
    /// own constructor.
    /// </summary>
    public void Initialize()
    {
        NextDistance = DistanceBelowTextOnly;

        _hpBar = new HpBar("BuildingInfo/InfoItem/bars/HPBar");
        _valueBar = new ValueBar("BuildingInfo/InfoItem/bars/ValueBar");
        _oilAmountBar = new AmountBar("BuildingInfo/InfoItem/bars/OilAmountBar");
        _foodAmountBar = new AmountBar("BuildingInfo/InfoItem/bars/FoodAmountBar");
        _metalAmountBar = new AmountBar("BuildingInfo/InfoItem/bars/MoneyAmountBar");
        _productionSpeedBar = new ProductionSpeedBar("BuildingInfo/InfoItem/bars/ProductionSpeedBar");
        _rangeBar = new RangeBar("BuildingInfo/InfoItem/bars/RangeBar");
        _oilStorageBar = new StorageBar("BuildingInfo/InfoItem/bars/OilStorageBar");
        _foodStorageBar = new StorageBar("BuildingInfo/InfoItem/bars/FoodStorageBar");
        _metalStorageBar = new StorageBar("BuildingInfo/InfoItem/bars/MoneyStorageBar");
        _attackAgainstAirBar = new AttackAgainstAirBar("BuildingInfo/InfoItem/bars/AttackAgainstAirBar");
        _attackAgainstInfantryBar = new AttackAgainstInfantryBar("BuildingInfo/InfoItem/bars/AttackAgainstInfantryBar");
        _attackAgainstVehicleBar = new AttackAgainstVehiclesBar("BuildingInfo/InfoItem/bars/AttackAgainstVehiclesBar");
        _availableSlotsBar = new AvailableSlotsBar("BuildingInfo/InfoItem/bars/AvailableSlotsBar");
        _potentialCiviliansInBuildingBar = new PotentialCiviliansInBuildingBar("BuildingInfo/InfoItem/bars/PotentialCivilianInBuildingBar");
        _currentCiviliansInBaseBar = new CurrentCiviliansInBaseBar("BuildingInfo/InfoItem/bars/CurrentCiviliansInBaseBar");
        _potentialCiviliansInBaseBar = new PotentialCiviliansInBaseBar("BuildingInfo/InfoItem/bars/PotentialCiviliansInBaseBar");
        _vaultBar = new VaultBar("BuildingInfo/InfoItem/bars/VaultBar");

        _title = transform.FindChild("title").GetComponent<TextMeshPro>();
        _image = transform.FindChild("image").GetComponent<UISprite>();
        _description = transform.FindChild("label").GetComponent<TextMeshPro>();
        // The max-level marker is looked up on the parent transform rather than under this panel.
        _maxLevel = transform.parent.Find("maxlevel").gameObject;
        
        _titleUpgrade = transform.FindChild("titleUpgrade").GetComponent<TextMeshPro>();
        _upgradeButton = transform.FindChild("buildingUpgrade").GetComponent<Visibility>();
        _time = transform.FindChild("buildingUpgrade/time").GetComponent<TextMeshPro>();
        _currencyBg = transform.FindChild("currencyBg").gameObject;
        _upgradeCost0 = transform.FindChild("currencyBg/currencyIcon0/currencyLabel").GetComponent<TextMeshPro>();
        _upgradeCost1 = transform.FindChild("currencyBg/currencyIcon1/currencyLabel").GetComponent<TextMeshPro>();
        // The default color is read from the first cost label only and is reused for the second
        // label too.
        _upgradeCostTextDefaultColor = _upgradeCost0.color;

        _thisVisibility = GetComponent<Visibility>();
    }
    
    /// <summary>
    /// Shows the parent panel, the shared BackgroundMini backdrop and this panel, after first
    /// calling glRelease on Init.
    /// </summary>
    private void ShowInfoScreen()
    {
        Init.Instance.glRelease();
        this.GetParent<BuildingInfo>().GetComponent<Visibility>().show();
        Init.Instance.UiObjectsRoot.FindChild("BackgroundMini").GetComponent<Visibility>().show();
        _thisVisibility.show();
    }

    /// <summary>
    /// Reverses ShowInfoScreen: this panel, then the parent, then the backdrop. It is public so
    /// outside close controls can call it.
    /// </summary>
    public void HideInfoScreen()
    {
        Init.Instance.glRelease();
        _thisVisibility.hide();
        this.GetParent<BuildingInfo>().GetComponent<Visibility>().hide();
        Init.Instance.UiObjectsRoot.FindChild("BackgroundMini").GetComponent<Visibility>().hide();
    }
    
    public void InitInfoScreen(ClientWorldObject building)
    {
        _isUpgrade = false;
        _building = building;

        InitScreen();
        SetInfoSpecifics();
    }

    public void InitUpgradeScreen(ClientWorldObject building)
    {
        _isUpgrade = true;
        _building = building;

        InitScreen();
        SetUpgradeSpecifics();
    }

    /// <summary>
    /// Order matters. Reset must come first so stale bars and upgrade widgets are hidden. AddBars
    /// must precede SetBarValues. SetOtherValues reads _bars.Count, so it follows AddBars. The
    /// mode-specific setup runs after this method and re-enables only the widgets its mode needs.
    /// </summary>
    private void InitScreen()
    {
        ResetInfoScreen();
        AddBars();
        SetBarValues();
        SetOtherValues();
        ShowInfoScreen();
    }

    private void SetInfoSpecifics()
    {
        var buildingName = _building.GetLocalizedName();
        // Localized text 89 is used as a format string, receiving the building name as {0} and the
        // current level as {1}.
        _title.text = string.Format(LanguageManager.getText(89), buildingName, _building.CurrentLevel());
        _title.gameObject.SetActive(true);

        // The marker appears when the current level reaches or passes MaxLevel; with MaxLevel 10
        // it shows at level 10. ResetInfoScreen hides it otherwise.
        if (_building.CurrentLevel() >= GameObjects.Buildings[_building.ObjectId].MaxLevel)
        {
            _maxLevel.gameObject.SetActive(true);
        }
    }

    private void SetUpgradeSpecifics()
    {
        _titleUpgrade.gameObject.SetActive(true);
        _upgradeButton.gameObject.SetActive(true);
        _time.gameObject.SetActive(true);
        _currencyBg.gameObject.SetActive(true);
        // The second cost slot starts hidden and is shown again only when a second positive cost
        // exists.
        _upgradeCost1.transform.parent.gameObject.SetActive(false);

        var nextLevel = _building.CurrentLevel() + 1;
        _titleUpgrade.text = string.Format(LanguageManager.getText(90), nextLevel);
        
        // Costs is indexed by the current level, and that entry is shown as the price of reaching
        // nextLevel; there is no bounds check here.
        var cost = GameObjects.Buildings[_building.ObjectId].Costs[_building.CurrentLevel()];
        var canAfford = World.Instance.CurrentBase.CanAfford(cost);
        var upgradeButton = _upgradeButton.gameObject.GetComponent<UIButton>();
        var buttonComponent = _upgradeButton.gameObject.GetComponent<Button>();
        // Affordability of the whole cost sets the button's enabled state and color, and sets
        // Button.isDisabled, which Button.UpgradeBuilding checks to show an alert instead of
        // upgrading.
        if (canAfford)
        {
            upgradeButton.enabled = true;
            upgradeButton.GetComponent<UISprite>().color = Colors.SocialUiGreen;
            buttonComponent.isDisabled = false;
        }
        else
        {
            upgradeButton.enabled = false;
            upgradeButton.GetComponent<UISprite>().color = Color.red;
            buttonComponent.isDisabled = true;
        }

        // The amount is rounded to the nearest integer before comma formatting, so 2499.6 is shown
        // as 2500.
        _upgradeCost0.text = Util.FormatComma(Mathf.RoundToInt(cost[0].Amount));
        _upgradeCost0.transform.parent.GetComponent<UISprite>().spriteName = ClientSettings.CurrencySpriteNameMap[cost[0].Currency];

        // Each currency is checked on its own, so only the unaffordable amount turns red even when
        // the button as a whole is disabled.
        var cost0CanAfford = World.Instance.CurrentBase.CanAfford(cost[0]);
        var costText0Color = cost0CanAfford ? _upgradeCostTextDefaultColor : Color.red;
        _upgradeCost0.color = costText0Color;

        // A second entry with an amount of zero is treated as absent, and its slot stays hidden.
        if (cost.Length > 1 && cost[1].Amount > 0)
        {
            _upgradeCost1.text = Util.FormatComma((Mathf.RoundToInt(cost[1].Amount)));
            _upgradeCost1.transform.parent.GetComponent<UISprite>().spriteName = ClientSettings.CurrencySpriteNameMap[cost[1].Currency];

            var cost1CanAfford = World.Instance.CurrentBase.CanAfford(cost[1]);
            var costText1Color = cost1CanAfford ? _upgradeCostTextDefaultColor : Color.red;
            _upgradeCost1.color = costText1Color;
            _upgradeCost1.transform.parent.gameObject.SetActive(true);
        }

        var gameBalance = ServiceLocator<IGameBalanceHandler>.Service;
        var modifierHandler = ServiceLocator<IModifierHandler>.Service;
        // The build time is computed for nextLevel with one worker, the same worker count
        // Button.UpgradeBuilding assigns, with modifiers applied. The result is truncated to an
        // int before formatting, and "Now" is passed as the formatter's fallback text.
        var buildTime = gameBalance.GetBuildTime(_building.ObjectId, nextLevel, 1, modifierHandler);
        _time.text = FormatTime.GetTwoMostSignificant((int)buildTime.ResultValue, "Now");
        _upgradeButton.show();
    }

    /// <summary>
    /// Resets and deactivates every bar from the previous open, then empties the list so the same
    /// bar instances can be added again. It also hides the title, the upgrade widgets and the
    /// max-level marker.
    /// </summary>
    private void ResetInfoScreen()
    {
        for (var i = 0; i < _bars.Count; i++)
        {
            var bar = _bars[i];
            bar.Reset();
            bar.Deactivate();
        }
        _bars.Clear();

        _title.gameObject.SetActive(false);
        _titleUpgrade.gameObject.SetActive(false);
        _upgradeButton.gameObject.SetActive(false);
        _time.gameObject.SetActive(false);
        _currencyBg.gameObject.SetActive(false);

        _maxLevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The HP bar is always first. Oil pumps, farms and metalworks add production speed, then their
    /// resource's amount bar on the info screen or its storage bar on the upgrade screen. Storage
    /// buildings add only the amount or storage bar. Living quarters drop the current-civilians bar
    /// on the upgrade screen. Wall, Factory and any type not listed show only HP.
    /// </summary>
    private void AddBars()
    {
        _bars.Add(_hpBar);

        switch (_building.ObjectId)
        {
            case GameObjectId.OilPump:
                _bars.Add(_productionSpeedBar);
                if (_isUpgrade)
                {
                    _bars.Add(_oilStorageBar);
                }
                else
                {
                    _bars.Add(_oilAmountBar);   
                }
                break;
            case GameObjectId.Farm:
                _bars.Add(_productionSpeedBar);
                if (_isUpgrade)
                {
                    _bars.Add(_foodStorageBar);
                }
                else
                {
                    _bars.Add(_foodAmountBar);
                }
                break;
            case GameObjectId.Metalworks:
                _bars.Add(_productionSpeedBar);
                if (_isUpgrade)
                {
                    _bars.Add(_metalStorageBar);
                }
                else
                {
                    _bars.Add(_metalAmountBar);   
                }
                break;
            case GameObjectId.OilTank:
                if (_isUpgrade)
                {
                    _bars.Add(_oilStorageBar);
                }
                else
                {
                    _bars.Add(_oilAmountBar);
                }
                break;
            case GameObjectId.FoodSilo:
                if (_isUpgrade)
                {
                    _bars.Add(_foodStorageBar);
                }
                else
                {
                    _bars.Add(_foodAmountBar);
                }
                break;
            case GameObjectId.Warehouse:
                if (_isUpgrade)
                {
                    _bars.Add(_metalStorageBar);
                }
                else
                {
                    _bars.Add(_metalAmountBar);
                }
                break;
            case GameObjectId.CommandCenter:
                _bars.Add(_valueBar);
                break;
            case GameObjectId.Bunker:
                _bars.Add(_attackAgainstInfantryBar);
                _bars.Add(_attackAgainstVehicleBar);
                break;
            case GameObjectId.GuardTower:
                _bars.Add(_attackAgainstInfantryBar);
                _bars.Add(_attackAgainstVehicleBar);
                break;
            case GameObjectId.AaTower:
                _bars.Add(_attackAgainstAirBar);
                break;
            case GameObjectId.Radar:
                _bars.Add(_rangeBar);
                break;
            case GameObjectId.Embassy:
                _bars.Add(_availableSlotsBar);
                break;
            case GameObjectId.LivingQuarters:
                if (_isUpgrade)
                {
                    _bars.Add(_potentialCiviliansInBuildingBar);
                    _bars.Add(_potentialCiviliansInBaseBar);
                }
                else
                {
                    _bars.Add(_potentialCiviliansInBuildingBar);
                    _bars.Add(_currentCiviliansInBaseBar);
                    _bars.Add(_potentialCiviliansInBaseBar);
                }
                break;
            case GameObjectId.Wall:
                break;
            case GameObjectId.Factory:
                break;
            case GameObjectId.StorageVault:
                _bars.Add(_vaultBar);
                break;
        }
    }

    /// <summary>
    /// Attack bars get the larger DistanceBelowBar spacing, and the rest use DistanceBelowTextOnly.
    /// Each bar then fills itself from the building and mode, and Activate receives its list index.
    /// </summary>
    private void SetBarValues()
    {
        for (var i = 0; i < _bars.Count; i++)
        {
            var bar = _bars[i];

            bar.NextDistance = DistanceBelowTextOnly;

            if (bar is AttackAgainstAirBar || bar is AttackAgainstInfantryBar ||
                bar is AttackAgainstVehiclesBar)
                bar.NextDistance = DistanceBelowBar;
            else
                bar.NextDistance = DistanceBelowTextOnly;

            bar.SetValues(_building, _isUpgrade);
            bar.Activate(i);
        }
    }
    
    /// <summary>
    /// Loads the description and shop image. The sprite name joins the numeric building id with
    /// "_shop", so id 7 gives "7_shop". The image is pinned at x = -400 after MakePixelPerfect.
    /// </summary>
    private void SetOtherValues()
    {
        var buildingObject = GameObjects.Buildings[_building.ObjectId];
        _description.text = LanguageManager.getText(buildingObject.DescrTextId);

        var atlas = AtlasDictionary.Instance.SpriteAtlas["shopcontent"];
        _image.atlas = atlas;
        _image.spriteName = ((int)buildingObject.Id + "_shop");
        _image.MakePixelPerfect();
        _image.transform.localPosition = new Vector3(-400, 0, 0);
        // The description's y is (bar count - 1) * -NextDistance, using the shared static spacing
        // rather than each bar's own. With 3 bars and 60 this gives -120. Because HP is always
        // added, the count is at least 1, which gives y = 0.
        _description.transform.localPosition = new Vector3(_description.transform.localPosition.x, (_bars.Count - 1) * -NextDistance, _description.transform.localPosition.z);
    }
}
