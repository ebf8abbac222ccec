/*
 * Shows the production rate that the current base reports for this building type at its level.
 * During an upgrade preview it also shows the rounded gain at the next level.
 */
using Jalberel.Shared.Models.Dto;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class ProductionSpeedBar : InfoText
    {
        public ProductionSpeedBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var currentProductionSpeed = World.Instance.CurrentBase.GetProductionRateForBuildingAtLevel(building.ObjectId, building.CurrentLevel());
            string text = string.Format(LanguageManager.getText(2799), Mathf.RoundToInt(currentProductionSpeed), string.Empty);

            if (isUpgrade)
            {
                var nextlevelProductionSpeed = World.Instance.CurrentBase.GetProductionRateForBuildingAtLevel(building.ObjectId, building.CurrentLevel() + 1);
                // Both values are rounded separately for the text. For example, 12.4 now and 15.1
                // next shows 12 and "(+3)".
                text = string.Format(LanguageManager.getText(2799), Mathf.RoundToInt(currentProductionSpeed), "(+" + Mathf.RoundToInt(nextlevelProductionSpeed - currentProductionSpeed) + ")");
            }

            SetText(text);
        }
    }
}
