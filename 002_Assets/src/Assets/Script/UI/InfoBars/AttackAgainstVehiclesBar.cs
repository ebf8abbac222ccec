/*
 * Fills a bar with vehicle-attack strength, scaled against the strongest entry in the building or
 * unit catalogue, and writes the value as localized text. For buildings, the game-balance handler
 * gives the current-level attack with modifiers applied. When an upgrade is previewed, the next
 * level's attack fills the upgrade layer and its gain is appended as "(+n)". For units, the raw
 * catalogue value is compared with the largest unit value.
 */
using System.Linq;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class AttackAgainstVehiclesBar : InfoBar
    {
        public AttackAgainstVehiclesBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var gameBalanceService = ServiceLocator<IGameBalanceHandler>.Service;
            var modifierHandler = ServiceLocator<IModifierHandler>.Service;
            var targetBaseBuilding = Globals.GameObjects.Buildings[building.ObjectId];

            // Result at the building's current level, already adjusted through the modifier
            // handler.
            float maxCurrentValue = gameBalanceService.GetBuildingAttackValueAgainstCategory(targetBaseBuilding.Id,
                building.CurrentLevel(), ObjectCategory.Vehicle, modifierHandler).ResultValue;

            // The top of the scale comes from the building with the largest base vehicle attack,
            // taking the first match on ties. Its attack is evaluated at level 10 with modifiers
            // and then truncated to an int.
            var maxAttack = Globals.GameObjects.Buildings.Max(x => x.Value.AttackAgainstVehicles);
            var maxBuildingsWithMaxValue = Globals.GameObjects.Buildings.First(x => x.Value.AttackAgainstVehicles == maxAttack).Value;
            var maxAttackValue = (int) gameBalanceService.GetBuildingAttackValueAgainstCategory(maxBuildingsWithMaxValue.Id, 10, ObjectCategory.Vehicle, modifierHandler).ResultValue;

            // Example: a current attack of 45 against a maximum of 180 gives a fill of 0.25.
            float fillAmount = maxCurrentValue / (float)maxAttackValue;
            string text = string.Format(LanguageManager.getText(2802), Mathf.RoundToInt(maxCurrentValue), string.Empty);

            SetFill(fillAmount);
            if (isUpgrade)
            {
                float nextAttack =
                    gameBalanceService.GetBuildingAttackValueAgainstCategory(targetBaseBuilding.Id,
                        building.CurrentLevel() + 1, ObjectCategory.Vehicle, modifierHandler)
                        .ResultValue;

                // The upgrade fill uses the same maximum, so the two layers compare directly.
                fillAmount = nextAttack / (float) maxAttackValue;
                // The text keeps the rounded current value, and the second argument carries the
                // rounded difference. For example, 45 now and 52.6 next gives "(+8)".
                text = string.Format(LanguageManager.getText(2802), Mathf.RoundToInt(maxCurrentValue),
                    "(+" + Mathf.RoundToInt(nextAttack - maxCurrentValue) + ")");
                SetUpgradeFill(fillAmount);
            }
            else
            {
                // Without an upgrade preview the upgrade layer is set to zero, clearing any value
                // left by an earlier call.
                SetUpgradeFill(0);
            }

            SetText(text);
        }

        public override void SetValues(GameObjectId unitId)
        {
            var unit = Globals.GameObjects.Units[unitId];

            var maxAttack = Globals.GameObjects.Units.Max(x => x.Value.AttackAgainstVehicles);
            int currentVehicleAttack = unit.AttackAgainstVehicles;

            // maxAttack is an int, so the cast forces float division. For example, an attack of 30
            // against a largest of 120 gives 0.25.
            float fillAmount = currentVehicleAttack / (float)maxAttack;
            string text = string.Format(LanguageManager.getText(2802), currentVehicleAttack, string.Empty);

            SetFill(fillAmount);
            SetText(text);
        }
    }
}
