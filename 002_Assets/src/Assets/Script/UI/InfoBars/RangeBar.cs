/*
 * Shows the current base's radar view distance as localized text, plus the gain at the building's
 * next level during an upgrade preview.
 */
using Jalberel.Shared.Models.Dto;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class RangeBar : InfoText
    {
        public RangeBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var range = World.Instance.CurrentBase.GetRadarViewDistance();
            string text = string.Format(LanguageManager.getText(2800), Mathf.RoundToInt(range), string.Empty);

            if (isUpgrade)
            {
                // The current value comes from the parameterless call, while the preview passes
                // the building's level plus one. The gain therefore compares those two distances.
                var rangeNextLevel =
                    World.Instance.CurrentBase.GetRadarViewDistance(building.CurrentLevel() + 1);

                text = string.Format(LanguageManager.getText(2800), Mathf.RoundToInt(range),
                    "(+" + Mathf.RoundToInt(rangeNextLevel - range) + ")");
            }

            SetText(text);
        }
    }
}
