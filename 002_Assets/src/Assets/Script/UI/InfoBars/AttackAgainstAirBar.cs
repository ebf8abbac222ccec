/*
 * Fills a bar and its text with a building's or a unit's attack against air. The value is scaled
 * against the strongest candidate. For buildings the values come from the game balance service
 * with modifiers applied, and an upgrade preview adds the gain to the next level. For units the
 * raw AttackAgainstAir values are compared directly.
 */
using System.Linq;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class AttackAgainstAirBar : InfoBar
    {
        public AttackAgainstAirBar(string path) : base(path)
        {
        }

        public override void SetValues(ClientWorldObject clientWorldObject, bool isUpgrade)
        {
            var gameValues = ServiceLocator<IGameBalanceHandler>.Service;
            var modifierHandler = ServiceLocator<IModifierHandler>.Service;
            var building = GameObjects.Buildings[clientWorldObject.ObjectId];
            var attackValue = gameValues.GetBuildingAttackValueAgainstCategory(building.Id, clientWorldObject.CurrentLevel(), ObjectCategory.Air, modifierHandler).ResultValue;

            // The reference building is the one with the highest base AttackAgainstAir, the first
            // in enumeration order on ties.
            var maxAttackValue = GameObjects.Buildings.Max(x => x.Value.AttackAgainstAir);
            var buildingWithMax = GameObjects.Buildings.First(x => x.Value.AttackAgainstAir == maxAttackValue).Value;

            // The bar's full length is that building's modified attack at level 10, truncated to
            // int.
            maxAttackValue = (int) gameValues.GetBuildingAttackValueAgainstCategory(buildingWithMax.Id, 10, ObjectCategory.Air, modifierHandler).ResultValue;

            var infoText = string.Format(LanguageManager.getText(2804),Mathf.RoundToInt(attackValue), string.Empty);
            // For example, an attack of 30 against a reference of 120 gives a fill of 0.25.
            var fillAmount = attackValue/maxAttackValue;


            SetFill(fillAmount);

            if (isUpgrade)
            {
                // The text keeps the current value and appends the next level's gain, so 30 rising
                // to 36 shows "(+6)". The upgrade fill uses the next-level value.
                var upgradedValue = gameValues.GetBuildingAttackValueAgainstCategory(building.Id, clientWorldObject.CurrentLevel() + 1, ObjectCategory.Air, modifierHandler).ResultValue;
                infoText = string.Format(LanguageManager.getText(2804), 
                    Mathf.RoundToInt(attackValue),
                    "(+" + Mathf.RoundToInt(upgradedValue - attackValue) + ")");
                fillAmount = upgradedValue/maxAttackValue;
                SetUpgradeFill(fillAmount);
            }

            SetText(infoText);
        }

        public override void SetValues(GameObjectId unitId)
        {
            var attackValue = GameObjects.Units[unitId].AttackAgainstAir;

            var maxAttackValue = GameObjects.Units.Max(x => x.Value.AttackAgainstAir);

            // The float cast avoids integer division, so 3 against a maximum of 4 gives 0.75
            // rather than 0.
            var fillAmount = (float) attackValue/maxAttackValue;
            var infoText = string.Format(LanguageManager.getText(2804), Mathf.RoundToInt(attackValue),
                string.Empty);

            SetFill(fillAmount);
            SetText(infoText);
        }
    }
}
