/*
 * Shows the civilian capacity of one building at its current level, with the next level's gain
 * appended when an upgrade is previewed. Capacity is looked up from the level alone, not from the
 * building type.
 */
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class PotentialCiviliansInBuildingBar : InfoText
    {
        public PotentialCiviliansInBuildingBar(string path) : base(path) { }

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var gameBalance = ServiceLocator<IGameBalanceHandler>.Service;
            int capacity = gameBalance.GetLivingQuarterCivilianCapacityByLevel(building.CurrentLevel());

            string text = string.Format(LanguageManager.getText(2840), Mathf.RoundToInt(capacity), string.Empty);
            if (isUpgrade)
            {
                int capacityNextLevel = gameBalance.GetLivingQuarterCivilianCapacityByLevel(building.CurrentLevel() + 1);

                // The values are already ints. For example, a capacity of 5 now and 8 at the next
                // level gives "(+3)".
                text = string.Format(LanguageManager.getText(2840), Mathf.RoundToInt(capacity), "(+" + Mathf.RoundToInt(capacityNextLevel - capacity) + ")");
            }

            SetText(text);
        }
    }
}
