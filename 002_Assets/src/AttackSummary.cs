/*
 * Shows the result of one attack as a two-sided panel, defender and attacker, filled from a
 * SharedAttackReport. Initialize has to run first: it records the singleton and caches every
 * label, icon, sprite and container found under the "AttackSummary" UI node. open then reads both
 * users from the report's attack context and sets names, levels, alliances, the base-outcome
 * sprites and loot. It rebuilds the unit rows by cloning template items, then starts a coroutine
 * that resets the scroll views a frame later. Close hides the panel through the Visibility
 * component and returns to the Messages view, on the tab chosen by whether the local user was the
 * attacker.
 */
#region Using Directives

using Assets.MarkUX.ViewModels.Models;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Shared.Attacks;
using Jalberel.Shared.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

#endregion

public class AttackSummary : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Set by Initialize; once it is non-null, later Initialize calls return early, so only the
    /// first component caches the UI references.
    /// </summary>
    public static AttackSummary Instance;

    /// <summary>
    /// User id that marks the zombie side; that side gets no level, no XP group and a localized
    /// name.
    /// </summary>
    private readonly int _zombieId = GameSettings.ZombieUserId;

    /// <summary>
    /// Written by open and read by Close to pick the Attack or Defence tab; if Close runs before
    /// any open it is false, so the Defence tab is used.
    /// </summary>
    private bool _isUserAttacker;

    private Transform _attackSummaryUiObject;

    private TextMeshPro _defPlayer;
    private TextMeshPro _defLevel;
    private TextMeshPro _defAlliance;
    private TextMeshPro _defBase;
    private GameObject _defLevelIcon;

    private GameObject _defDraggableTroops;
    private Transform _defUnitsSent;
    private Transform _defUnitsKilled;

    private TextMeshPro _defOil;
    private TextMeshPro _defMoney;
    private TextMeshPro _defFood;
    private TextMeshPro _defMutagen;
    private TextMeshPro _defXp;

    private TextMeshPro _attOil;
    private TextMeshPro _attMoney;
    private TextMeshPro _attFood;
    private TextMeshPro _attMutagen;
    private TextMeshPro _attXp;

    private GameObject _attDraggableTroops;
    private GameObject _attLevelIcon;
    private Transform _attUnitsSent;
    private Transform _attUnitsKilled;

    private TextMeshPro _attPlayer;
    private TextMeshPro _attLevel;
    private TextMeshPro _attAlliance;
    private TextMeshPro _attBase;

    private TextMeshPro _noUnitsLabel;

    /// <summary>
    /// Template cloned once per unit type in the killed rows.
    /// </summary>
    private GameObject _unitKilled;

    /// <summary>
    /// Template cloned once per unit type in the sent rows.
    /// </summary>
    private GameObject _unitSent;

    private UISprite _baseConquered;

    private UISprite _baseDestroyed;

    private UISprite _baseLost;

    private Transform _conDefUnit;

    private Transform _conAttUnit;

    private Transform _conDefSent;

    private Transform _conAttSent;

    private int id;

    private Visibility _visiblity;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Each lookup goes through a fixed child path under the summary root, so a renamed node in the
    /// scene fails here at startup instead of later during open.
    /// </summary>
    public void Initialize()
    {
        // Guards against a second component overwriting the singleton and its cached references.
        if (Instance != null)
        {
            return;
        }

        Instance = this;

        _visiblity = GetComponent<Visibility>();

        _attackSummaryUiObject = Init.Instance.UiObjectsRoot.FindChild("AttackSummary");

        _defPlayer = _attackSummaryUiObject.FindChild("defender/player").GetComponent<TextMeshPro>();
        _defLevel = _attackSummaryUiObject.FindChild("defender/defLevelIcon/level").GetComponent<TextMeshPro>();
        _defAlliance = _attackSummaryUiObject.FindChild("defender/alliance").GetComponent<TextMeshPro>();
        _defBase = _attackSummaryUiObject.FindChild("defender/base").GetComponent<TextMeshPro>();

        _attPlayer = _attackSummaryUiObject.FindChild("attacker/player").GetComponent<TextMeshPro>();
        _attLevel = _attackSummaryUiObject.FindChild("attacker/attLevelIcon/level").GetComponent<TextMeshPro>();
        _attAlliance = _attackSummaryUiObject.FindChild("attacker/alliance").GetComponent<TextMeshPro>();
        _attBase = _attackSummaryUiObject.FindChild("attacker/base").GetComponent<TextMeshPro>();

        _noUnitsLabel = _attackSummaryUiObject.FindChild("defender/lblNoUnits").GetComponent<TextMeshPro>();

        _defOil = _attackSummaryUiObject.FindChild("defender/oilIcon/text").GetComponent<TextMeshPro>();
        _defMoney = _attackSummaryUiObject.FindChild("defender/moneyIcon/text").GetComponent<TextMeshPro>();
        _defFood = _attackSummaryUiObject.FindChild("defender/foodIcon/text").GetComponent<TextMeshPro>();
        _defMutagen = _attackSummaryUiObject.FindChild("defender/mutagenIcon/text").GetComponent<TextMeshPro>();
        _defXp = _attackSummaryUiObject.FindChild("defender/xpGain/xpGainLabel").GetComponent<TextMeshPro>();

        _attOil = _attackSummaryUiObject.FindChild("attacker/oilIcon/text").GetComponent<TextMeshPro>();
        _attMoney = _attackSummaryUiObject.FindChild("attacker/moneyIcon/text").GetComponent<TextMeshPro>();
        _attFood = _attackSummaryUiObject.FindChild("attacker/foodIcon/text").GetComponent<TextMeshPro>();
        _attMutagen = _attackSummaryUiObject.FindChild("attacker/mutagenIcon/text").GetComponent<TextMeshPro>();
        _attXp = _attackSummaryUiObject.FindChild("attacker/xpGain/xpGainLabel").GetComponent<TextMeshPro>();

        _unitKilled = _attackSummaryUiObject.FindChild("_unitKilled").gameObject;
        _unitSent = _attackSummaryUiObject.FindChild("_unitSent").gameObject;
        _defLevelIcon = _attackSummaryUiObject.FindChild("defender/defLevelIcon").gameObject;
        _attLevelIcon = _attackSummaryUiObject.FindChild("attacker/attLevelIcon").gameObject;

        _attDraggableTroops = _attackSummaryUiObject.FindChild("attacker/draggableTroops").gameObject;
        _defDraggableTroops = _attackSummaryUiObject.FindChild("defender/draggableTroops").gameObject;

        _baseConquered = _attackSummaryUiObject.FindChild("baseConquered").GetComponent<UISprite>();
        _baseDestroyed = _attackSummaryUiObject.FindChild("baseDestroyed").GetComponent<UISprite>();
        _baseLost = _attackSummaryUiObject.FindChild("baseLost").GetComponent<UISprite>();

        // Parents of the generated unit items; ClearAllUnits empties them and UpdateUnitList fills
        // them again.
        _attUnitsSent = _attackSummaryUiObject.FindChild("attacker/draggableTroops/sent");
        _attUnitsKilled = _attackSummaryUiObject.FindChild("attacker/draggableTroops/killed");

        _defUnitsSent = _attackSummaryUiObject.FindChild("defender/draggableTroops/sent");
        _defUnitsKilled = _attackSummaryUiObject.FindChild("defender/draggableTroops/killed");
    }

    /// <summary>
    /// Requires Initialize to have run, and expects the context's Users lookup to hold both the
    /// target base's and the source base's user ids. The panel is reused between reports, so every
    /// element set here is also reset here.
    /// </summary>
    public void open(SharedAttackReport report)
    {
        gameObject.SetActive(true);

        AttackUser defender = report.AttackContext.Users[report.AttackContext.TargetBase.UserId];
        AttackUser attacker = report.AttackContext.Users[report.AttackContext.SourceBase.UserId];

        // Turns both XP groups back on, because the zombie branches below may have hidden one (the
        // same object as this label's parent) during an earlier open.
        _defXp.transform.parent.gameObject.SetActive(true);
        _attXp.transform.parent.gameObject.SetActive(true);

        _isUserAttacker = UserObject.MyUser.Id == attacker.Id;
        var isDefAlliance = defender.AllianceId != GameSettings.NoAllianceId;
        var isAttAlliance = attacker.AllianceId != GameSettings.NoAllianceId;

        // The local user's side always gets the "level_blue" icon and the other side gets
        // "level_enemy"; only the opposing side is checked for the zombie id.
        if (_isUserAttacker)
        {
            _defLevelIcon.GetComponent<UISprite>().spriteName = "level_enemy";
            _attLevelIcon.GetComponent<UISprite>().spriteName = "level_blue";

            _attLevel.text = GetUserLevel(attacker).ToString();

            // A zombie defender has no level to show, so its level text is cleared and its XP
            // group is hidden.
            if (defender.Id == _zombieId)
            {
                _defLevel.text = string.Empty;
                Init.Instance.UiObjectsRoot.FindChild("AttackSummary/defender/xpGain").gameObject.SetActive(false);
            }
            else
            {
                _defLevel.text = GetUserLevel(defender).ToString();
            }
        }
        else
        {
            _attLevelIcon.GetComponent<UISprite>().spriteName = "level_enemy";
            _defLevelIcon.GetComponent<UISprite>().spriteName = "level_blue";

            _defLevel.text = GetUserLevel(defender).ToString();

            if (attacker.Id == _zombieId)
            {
                _attLevel.text = string.Empty;
                Init.Instance.UiObjectsRoot.FindChild("AttackSummary/attacker/xpGain").gameObject.SetActive(false);
            }
            else
            {
                _attLevel.text = GetUserLevel(attacker).ToString();
            }
        }

        // Replaces the zombie's name with localized text; this writes to the user object inside
        // the report.
        if (defender.Id == _zombieId)
        {
            defender.Name = LanguageManager.getText(2938);
        }

        _defPlayer.text = defender.Name;
        _attPlayer.text = attacker.Name;

        // Hides each level icon for a zombie side, whichever branch ran above.
        _defLevel.transform.parent.gameObject.SetActive(defender.Id != _zombieId);
        _attLevel.transform.parent.gameObject.SetActive(attacker.Id != _zombieId);

        if (isDefAlliance)
        {
            _defAlliance.text = GetAllianceName(defender, report);
            _defAlliance.gameObject.SetActive(true);
        }
        else
        {
            _defAlliance.gameObject.SetActive(false);
        }

        if (isAttAlliance)
        {
            _attAlliance.text = GetAllianceName(attacker, report);
            _attAlliance.gameObject.SetActive(true);
        }
        else
        {
            _attAlliance.gameObject.SetActive(false);
        }

        _defBase.text = report.AttackContext.TargetBase.Name;
        _attBase.text = report.AttackContext.SourceBase.Name;

        // The outcome is read from the context's AttackType, while the zombie checks below use the
        // report's own AttackType property.
        var isBaseTaken = report.AttackContext.AttackType == AttackType.Conquer;

        // Shown only to the attacker viewing a conquest that was not a zombie attack.
        _baseConquered.gameObject.SetActive(isBaseTaken && _isUserAttacker && report.AttackType != AttackType.Zombies);

        // A defender viewing a conquest always sees the lost sprite and also sees the destroyed
        // sprite unless it was a zombie attack; for example, a conquest by zombies shows only
        // baseLost.
        _baseLost.gameObject.SetActive(isBaseTaken && !_isUserAttacker);
        _baseDestroyed.gameObject.SetActive(isBaseTaken && !_isUserAttacker && report.AttackType != AttackType.Zombies);

        UpdateLoot(defender, attacker);
        SetupUnits(report);

        // Runs after the new unit items exist so the scroll views can be reset against their
        // contents.
        StartCoroutine(UpdateDraggablePosition());

        // Refreshes the message alert counters.
        Messages.Instance.UpdateMessageAlerts();
    }

    /// <summary>
    /// Every currency label is reset to "0" first, so a currency missing from the loot shows zero
    /// instead of the previous report's value. If one currency appears twice, the later entry
    /// overwrites the earlier one. Amounts are cast to int before formatting, and currencies other
    /// than these four are ignored.
    /// </summary>
    private void UpdateLoot(AttackUser defender, AttackUser attacker)
    {
        _defFood.text = "0";
        _defMoney.text = "0";
        _defOil.text = "0";
        _defMutagen.text = "0";
        // XP is set from XpGained even when the XP group is hidden for a zombie.
        _defXp.text = Util.FormatComma(defender.XpGained);

        foreach (var lootItem in defender.Loot)
        {
            switch (lootItem.Currency)
            {
                case Currency.Food:
                    _defFood.text = Util.FormatComma((int) lootItem.Amount);
                    break;
                case Currency.Mutagen:
                    _defMutagen.text = Util.FormatComma((int) lootItem.Amount);
                    break;
                case Currency.Metal:
                    _defMoney.text = Util.FormatComma((int) lootItem.Amount);
                    break;
                case Currency.Oil:
                    _defOil.text = Util.FormatComma((int) lootItem.Amount);
                    break;
            }
        }

        _attFood.text = "0";
        _attMoney.text = "0";
        _attOil.text = "0";
        _attMutagen.text = "0";
        _attXp.text = Util.FormatComma(attacker.XpGained);

        foreach (var lootItem in attacker.Loot)
        {
            switch (lootItem.Currency)
            {
                case Currency.Food:
                    _attFood.text = Util.FormatComma((int) lootItem.Amount);
                    break;
                case Currency.Mutagen:
                    _attMutagen.text = Util.FormatComma((int) lootItem.Amount);
                    break;
                case Currency.Metal:
                    _attMoney.text = Util.FormatComma((int) lootItem.Amount);
                    break;
                case Currency.Oil:
                    _attOil.text = Util.FormatComma((int) lootItem.Amount);
                    break;
            }
        }
    }

    /// <summary>
    /// Converts raw XP to a level through the game balance service.
    /// </summary>
    private int GetUserLevel(AttackUser user)
    {
        return ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(user.Xp);
    }

    /// <summary>
    /// Returns an empty string when the user's alliance id is not in the context's alliance list;
    /// the caller still shows the label in that case.
    /// </summary>
    private string GetAllianceName(AttackUser user, SharedAttackReport report)
    {
        AttackAlliance alliance = report.AttackContext.Alliances.FirstOrDefault(p => p.Id == user.AllianceId);

        if (alliance == null)
        {
            return String.Empty;
        }

        return alliance.Name;
    }

    /// <summary>
    /// Merges unit entries that share an Id by summing Count and CountKilled. For example, two
    /// entries with id 5, counts 3 and 4 and kills 1 and 2, become one entry with count 7 and 3
    /// killed.
    /// </summary>
    private void SetupUnits(SharedAttackReport report)
    {
        ClearAllUnits();

        var defUnitsSent =
            report.AttackContext.DefendingUnits.GroupBy(key => key.Id)
                .ToDictionary(key => key.Key, value => value.ToList())
                .Select(
                p =>
                    new AttackUnit
                    {
                        Id = p.Key,
                        Count = p.Value.Sum(c => c.Count),
                        CountKilled = p.Value.Sum(ck => ck.CountKilled)
                    }).ToList();


        var attUnitsSent = report.AttackContext.AttackingUnits
            .GroupBy(key => key.Id)
            .ToDictionary(key => key.Key, value => value.ToList())
            .Select(p => new AttackUnit { Id = p.Key, Count = p.Value.Sum(c => c.Count), CountKilled = p.Value.Sum(ck => ck.CountKilled) }).ToList();


        // Each side's merged list is used twice: the sent row shows Count and the killed row shows
        // CountKilled, so a unit with no losses still appears in the killed row with 0.
        UpdateUnitList(defUnitsSent, true, _defUnitsSent, _unitSent);
        UpdateUnitList(defUnitsSent, false, _defUnitsKilled, _unitKilled);
        UpdateUnitList(attUnitsSent, true, _attUnitsSent, _unitSent);
        UpdateUnitList(attUnitsSent, false, _attUnitsKilled, _unitKilled);

        // The "no units" label depends only on the defender having sent nothing.
        _noUnitsLabel.gameObject.SetActive(defUnitsSent.Count == 0);
    }

    /// <summary>
    /// Places items left to right, 156 units apart; the item at index 2 sits at x = 312. Each clone
    /// gets the unit id as its name and drags the scroll view of its parent.
    /// </summary>
    private void UpdateUnitList(List<AttackUnit> units, bool showSurvivors, Transform parent, GameObject template)
    {
        for (int i = 0; i < units.Count; i++)
        {
            var unit = units[i];
            var go = NGUITools.AddChild(parent.gameObject, template);
            go.name = ((int)unit.Id).ToString();
            go.GetComponent<UIDragScrollView>().scrollView = parent.GetComponent<UIScrollView>();

            go.transform.localPosition = new Vector3(i * 156, 0, 0);

            UpdateAttackItem(go, unit, showSurvivors);

            // Activated only after its position, text and sprite are set.
            go.SetActive(true);
        }

    }

    /// <summary>
    /// Fills the cached sprite and count fields from the item's "char" and "count" children before
    /// using them. Buildings use the "shopcontent" atlas with the sprite "&lt;id&gt;_shop" (id 12
    /// gives "12_shop"), and everything else uses "unitportraits" with the plain id.
    /// </summary>
    private void UpdateAttackItem(GameObject g, AttackUnit unit, bool showSurvivors)
    {
        var item = g.GetComponent<ReportAttackItem>();
        item.Character = item.transform.FindChild("char").GetComponent<UISprite>();
        item.Count = item.transform.FindChild("count").GetComponent<TextMeshPro>();

        item.Count.text = showSurvivors ? unit.Count.ToString() : unit.CountKilled.ToString();

        UIAtlas atlas;
        string spriteName;
        var sharedGameObject = GameObjects.AllGameObjects[unit.Id];

        if (!sharedGameObject.IsBuilding())
        {
            atlas = AtlasDictionary.Instance.SpriteAtlas["unitportraits"];
            spriteName = ((int)unit.Id).ToString();
        }
        else
        {
            atlas = AtlasDictionary.Instance.SpriteAtlas["shopcontent"];
            spriteName = (int) unit.Id + "_shop";
        }

        // With no atlas, the clone keeps the template's image and shows only the count.
        if (atlas != null)
        {
            item.Character.atlas = atlas;
            item.Character.spriteName = spriteName;
        }
    }

    /// <summary>
    /// Enumerating a Transform yields its children. Unity's Destroy takes effect at the end of the
    /// frame, so the child list does not change while these loops run, and the old items remain
    /// until then.
    /// </summary>
    private void ClearAllUnits()
    {
        foreach (var unit in _attUnitsSent)
        {
            Destroy(((Transform)unit).gameObject);
        }

        foreach (var unit in _attUnitsKilled)
        {
            Destroy(((Transform)unit).gameObject);
        }

        foreach (var unit in _defUnitsSent)
        {
            Destroy(((Transform)unit).gameObject);
        }

        foreach (var unit in _defUnitsKilled)
        {
            Destroy(((Transform)unit).gameObject);
        }
    }

    /// <summary>
    /// Waits until the end of the frame so the old items are gone and the new ones are in place
    /// before the scroll views recompute their positions.
    /// </summary>
    private IEnumerator UpdateDraggablePosition()
    {
        yield return new WaitForEndOfFrame();

        _attDraggableTroops.GetComponent<UIScrollView>().ResetPosition();
        _defDraggableTroops.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Delegates to the Visibility component cached in Initialize.
    /// </summary>
    public void SetVisibility(bool isVisible)
    {
        if (isVisible)
        {
            _visiblity.show();
        }
        else
        {
            _visiblity.hide();
        }
    }

    /// <summary>
    /// The panel is hidden before the view switch; the tab follows the role recorded by the last
    /// open.
    /// </summary>
    public void Close()
    {
        SetVisibility(false);

        if (_isUserAttacker)
        {
            ViewManager.Instance.SwitchView(ViewType.Messages, MessagesViewSelectedTab.Attack);
        }
        else
        {
            ViewManager.Instance.SwitchView(ViewType.Messages, MessagesViewSelectedTab.Defence);
        }
    }
    #endregion
}
