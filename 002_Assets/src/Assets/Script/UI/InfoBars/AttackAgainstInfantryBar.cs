using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using System.Linq;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    /// <summary>
    /// Fills a bar and its text with a building's or a unit's attack against infantry. For
    /// buildings the value is scaled against the level-10 modified attack of the building with the
    /// highest base value, and optionally previews the next level. For units the raw
    /// AttackAgainstInfantry values are scaled against the highest across all units.
    /// </summary>
    public class AttackAgainstInfantryBar : InfoBar
    {

        public AttackAgainstInfantryBar(string path) : base(path)
        {
        }

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var gameValues = ServiceLocator<IGameBalanceHandler>.Service;
            var modifierHandler = ServiceLocator<IModifierHandler>.Service;
            var sharedBuilding = GameObjects.Buildings[building.ObjectId];
            var attackValue = gameValues.GetBuildingAttackValueAgainstCategory(sharedBuilding.Id, building.CurrentLevel(), ObjectCategory.Infantry, modifierHandler).ResultValue;
            // First in enumeration order wins when several buildings share the highest base value.
            var maxAttack = GameObjects.Buildings.Max(x => x.Value.AttackAgainstInfantry);
            var buildingWithMax = GameObjects.Buildings.First(x => x.Value.AttackAgainstInfantry == maxAttack).Value;

            // The base maximum is replaced by the modified level-10 value, truncated to int, which
            // becomes the bar's full length.
            maxAttack = (int)gameValues.GetBuildingAttackValueAgainstCategory(buildingWithMax.Id, 10, ObjectCategory.Infantry, modifierHandler).ResultValue;

            var fillAmount = attackValue/maxAttack;
            var infoText = string.Format(LanguageManager.getText(2803),Mathf.RoundToInt(attackValue), string.Empty);

            SetFill(fillAmount);

            if (isUpgrade)
            {
                var upgradedValue = gameValues.GetBuildingAttackValueAgainstCategory(sharedBuilding.Id, building.CurrentLevel() + 1, ObjectCategory.Infantry, modifierHandler).ResultValue;
                fillAmount = upgradedValue/maxAttack;
                // Shows the current value plus the rounded next-level gain, for example 40 rising
                // to 50 shows "(+10)".
                infoText = string.Format(LanguageManager.getText(2803),Mathf.RoundToInt(attackValue),"(+"+Mathf.RoundToInt(upgradedValue - attackValue)+")");

                SetUpgradeFill(fillAmount);
            }
            else
            {
                // Clears any upgrade fill left from an earlier upgrade preview on this bar.
                SetUpgradeFill(0f);
            }

            SetText(infoText);
        }

        public override void SetValues(GameObjectId unitId)
        {
            var attackValue = GameObjects.Units[unitId].AttackAgainstInfantry;

            var maxAttackValue = GameObjects.Units.Max(x => x.Value.AttackAgainstInfantry);

            var fillAmount = (float)attackValue / maxAttackValue;
            // Unlike the building path, the unit's value goes into the text without rounding.
            var infoText = string.Format(LanguageManager.getText(2803), attackValue, string.Empty);

            SetFill(fillAmount);
            SetText(infoText);
        }
    }
}
