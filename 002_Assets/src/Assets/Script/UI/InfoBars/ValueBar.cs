/*
 * Shows the oil value that the game-balance handler gives for the building's current level, with
 * the next level's rounded gain appended during an upgrade preview. The value depends only on the
 * level, not on the building type.
 */
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class ValueBar : InfoText
    {
        public ValueBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var gameBalance = ServiceLocator<IGameBalanceHandler>.Service;

            var currentProductionValue = gameBalance.OilValueAtLevel(building.CurrentLevel());
            string text = string.Format(LanguageManager.getText(2797), Mathf.RoundToInt(currentProductionValue), string.Empty);
            if (isUpgrade)
            {
                var nextlevelProductionValue = gameBalance.OilValueAtLevel(building.CurrentLevel() + 1);

                // Example: 40.2 now and 44.9 next shows 40 and "(+5)".
                text = string.Format(LanguageManager.getText(2797), Mathf.RoundToInt(currentProductionValue), "(+" + Mathf.RoundToInt(nextlevelProductionValue - currentProductionValue) + ")");
            }

            SetText(text);
        }
    }
}
