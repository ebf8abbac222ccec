/*
 * Drives the unit info screen. Initialize builds the bar objects and looks up the text, sprite and
 * panel elements once. InitInfoScreen then stores a unit id, rebuilds the bar list, fills and
 * activates each bar, shows the panels, and writes the unit's speed, slots, training time,
 * capacity and large sprite. The stored unit id is the shared state that every later step reads,
 * and HideInfoScreen reverses the panel visibility.
 */
using System.Collections.Generic;
using Assets.Script.UI.InfoBars;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using TMPro;
using UnityEngine;

public class Info : MonoBehaviour
{
    /// <summary>
    /// The four bar objects are created once in Initialize and reused for every unit shown.
    /// </summary>
    private HpBar _hpBar;
    private AttackAgainstVehiclesBar _attackAgainstVehicleBar;
    private AttackAgainstInfantryBar _attackAgainstInfantryBar;
    private AttackAgainstAirBar _attackAgainstAirBar;


    /// <summary>
    /// Set by InitInfoScreen before any other step. SetBarValues and SetInfoSpecifics both read it.
    /// </summary>
    private GameObjectId _unitId;
    // Graphical elements of the info menu, get to them with the init method. 
    private Transform _bgMini;
    private Transform _unitInfo;
    private Transform _info;
    private TextMeshPro _title;
    private UISprite _sprite;
    private TextMeshPro _description;
    private TextMeshPro _movingSpeed;
    private TextMeshPro _trainingTime;
    private TextMeshPro _slotCost;
    private TextMeshPro _capacity;

    /// <summary>
    /// Holds only the bars of the screen currently shown. It is emptied by ResetInfoScreen and
    /// refilled by AddBars.
    /// </summary>
    private readonly List<IInfoTemplate> _bars = new List<IInfoTemplate>();
    /// <summary>
    /// The spacing after a graphical bar (100) is larger than the spacing after a text-only entry
    /// (60).
    /// </summary>
    public static readonly int DistanceBelowBar = 100;
    public static readonly int DistanceBelowTextOnly = 60;

    public void setValues(int money, string objName, string[] info, string[] upgrade = null, int baseNum = 0,
                          int maxLevel = 1)
    {
    }

    /// <summary>
    /// Must run before InitInfoScreen or HideInfoScreen, because those methods use the fields
    /// assigned here.
    /// </summary>
    public void Initialize()
    {
        BuildingInfo.NextDistance = DistanceBelowTextOnly;
        _hpBar = new HpBar("UnitInfo/0/bars/HPBar");
        _attackAgainstAirBar = new AttackAgainstAirBar("UnitInfo/0/bars/AttackAgainstAirBar");
        _attackAgainstInfantryBar = new AttackAgainstInfantryBar("UnitInfo/0/bars/AttackAgainstInfantryBar");
        _attackAgainstVehicleBar = new AttackAgainstVehiclesBar("UnitInfo/0/bars/AttackAgainstVehiclesBar");

        // Get references to graphical elements
        _title = transform.FindChild("title").GetComponent<TextMeshPro>();
        _sprite = transform.FindChild("image").GetComponent<UISprite>();
        _description = transform.FindChild("label").GetComponent<TextMeshPro>();


        _movingSpeed = transform.FindChild("custom/MovingSpeed").GetComponent<TextMeshPro>();
        _trainingTime = transform.FindChild("custom/TrainingTime").GetComponent<TextMeshPro>();
        _slotCost = transform.FindChild("custom/SlotCost").GetComponent<TextMeshPro>();
        _capacity = transform.FindChild("custom/Capacity").GetComponent<TextMeshPro>();

        // The panels are looked up under the shared UI root rather than under this object's
        // transform.
        _bgMini = Init.Instance.UiObjectsRoot.FindChild("BackgroundMini");
        _unitInfo = Init.Instance.UiObjectsRoot.FindChild("UnitInfo");
        _info = Init.Instance.UiObjectsRoot.FindChild("UnitInfo/0");
    }

    private void ShowInfoScreen()
    {
        _bgMini.GetComponent<Visibility>().show();
        _unitInfo.GetComponent<Visibility>().show();
        _info.GetComponent<Visibility>().show();
    }
    public void HideInfoScreen()
    {
        _bgMini.GetComponent<Visibility>().hide();
        _unitInfo.GetComponent<Visibility>().hide();
        _info.GetComponent<Visibility>().hide();
    }

    public void InitInfoScreen(GameObjectId unitId)
    {
        // Stored first because InitScreen and SetInfoSpecifics both read _unitId.
        _unitId = unitId;
        InitScreen();
        SetInfoSpecifics();
    }

    private void InitScreen()
    {
        // Resetting first deactivates the old bars and clears the list, so AddBars cannot add
        // duplicates.
        ResetInfoScreen();
        AddBars();
        SetBarValues();
        ShowInfoScreen();
    }

    private void SetInfoSpecifics()
    {
        var sharedUnit = GameObjects.Units[_unitId];
        var mod = ServiceLocator<IModifierHandler>.Service;
        var productionSeconds = ServiceLocator<IGameBalanceHandler>.Service.UnitProductionTime(_unitId, mod).ResultValue;
        // Title and description both show the enum name of the unit id.
        _title.SetText(_unitId.ToString());
        _description.SetText(_unitId.ToString());

        _movingSpeed.SetText(string.Format(LanguageManager.getText(185), sharedUnit.Speed));
        _slotCost.SetText(string.Format(LanguageManager.getText(433), sharedUnit.Slots));
        _trainingTime.SetText(string.Format(LanguageManager.getText(186), FormatTime.GetTwoMostSignificant((int) productionSeconds, "Now")));
        _capacity.SetText(string.Format(LanguageManager.getText(432),sharedUnit.CarryCapacity));

        // The sprite is only changed when the atlas entry is non-null.
        var newAtlas = AtlasDictionary.Instance.SpriteAtlas["unitinfo1"];
        if (newAtlas != null)
        {
            _sprite.atlas = newAtlas;
            // For example, unit id 12 gives the sprite name "12_large".
            _sprite.spriteName = ((int) _unitId) + "_large";
            _sprite.MakePixelPerfect();
            _sprite.transform.localScale = new Vector3(1.2f, 1.2f, 0);
            _sprite.transform.localPosition = new Vector3(-440, 0, 0);
        }
    }

    // Hide all info elements, but do not show anything. 
    // Clear the bars, i.e. ready for a new infoscreen
    private void ResetInfoScreen()
    {
        // Each bar is reset and then deactivated before the list is cleared.
        for (var i = 0; i < _bars.Count; i++)
        {
            var bar = _bars[i];
            bar.Reset();
            bar.Deactivate();
        }

        _bars.Clear();
    }



    private void AddBars()
    {
        _bars.Add(_hpBar);
        _bars.Add(_attackAgainstAirBar);
        _bars.Add(_attackAgainstInfantryBar);
        _bars.Add(_attackAgainstVehicleBar);
    }

    private void SetBarValues()
    {
        for (var i = 0; i < _bars.Count; i++)
        {
            var bar = _bars[i];
            bar.NextDistance = DistanceBelowTextOnly;
            // The three attack bars get DistanceBelowBar. Any other bar, such as the HP bar, keeps
            // DistanceBelowTextOnly.
            if (bar is AttackAgainstAirBar || bar is AttackAgainstInfantryBar || bar is AttackAgainstVehiclesBar)
                bar.NextDistance = DistanceBelowBar;
            else
                bar.NextDistance = DistanceBelowTextOnly;
            bar.SetValues(_unitId);
            // The list index is passed on, so the order in AddBars determines each bar's slot.
            bar.Activate(i);
        }
    }
}
