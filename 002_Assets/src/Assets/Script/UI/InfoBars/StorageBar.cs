/*
 * Shows a building's maximum storage at its current level. During an upgrade preview it appends
 * the rounded increase at the next level.
 */
using Jalberel.Shared;
using Jalberel.Shared.Models.Dto;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class StorageBar : InfoText
    {
        public StorageBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            string label = LanguageManager.getText(2801);
            var maxStorage = Globals.GameObjects.Buildings[building.ObjectId].MaxStorageAtLevel(building.CurrentLevel());
            string text = string.Format(label, Mathf.RoundToInt(maxStorage), string.Empty);
            if (isUpgrade)
            {
                var maxStorageNextLevel = Globals.GameObjects.Buildings[building.ObjectId].MaxStorageAtLevel(building.CurrentLevel() + 1);
                // The label is reused for both formats. For example, 2000 now and 2500 next gives
                // "(+500)".
                text = string.Format(label, Mathf.RoundToInt(maxStorage), "(+" + Mathf.RoundToInt(maxStorageNextLevel - maxStorage) + ")");
            }

            SetText(text);
        }
    }
}
