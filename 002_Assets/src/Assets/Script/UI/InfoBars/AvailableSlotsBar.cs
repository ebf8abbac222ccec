/*
 * Writes a building's maximum storage at its current level into a localized text line. During an
 * upgrade preview it appends the rounded increase that the next level would bring.
 */
using Jalberel.Shared;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class AvailableSlotsBar : InfoText
    {
        public AvailableSlotsBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            SharedBuilding targetBuilding = Globals.GameObjects.Buildings[building.ObjectId];
            var maxStorage = targetBuilding.MaxStorageAtLevel(building.CurrentLevel());
            string text = string.Format(LanguageManager.getText(2805), Mathf.RoundToInt(maxStorage), string.Empty);

            if (isUpgrade)
            {
                var maxStorageNextLevel =
                    Globals.GameObjects.Buildings[building.ObjectId].MaxStorageAtLevel(building.CurrentLevel() + 1);

                // Both levels come from the same catalogue entry. For example, 100 now and 150 at
                // the next level gives "(+50)".
                text = string.Format(LanguageManager.getText(2805), Mathf.RoundToInt(maxStorage),
                    "(+" + Mathf.RoundToInt(maxStorageNextLevel - maxStorage) + ")");
            }

            SetText(text);
        }
    }
}
