/*
 * Shows a storage building's stored amount against its maximum for its current level, as text
 * only. The amount comes from the StorageBuilding component on the matching scene object in the
 * current base, and both numbers fill localized text 2798.
 */
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using System.Linq;
using UnityEngine;


namespace Assets.Script.UI.InfoBars
{
    public class AmountBar : InfoText {
        public AmountBar(string path)
            : base(path)
        {
        }

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var maxStorage = GameObjects.Buildings[building.ObjectId].MaxStorageAtLevel(building.CurrentLevel());
            // Single throws unless exactly one scene object in the current base has this
            // building's Id.
            var currentAmount = (int) World.Instance.CurrentBase.BaseSceneObjects.Single(item => item.Item.Id == building.Id).GetComponent<StorageBuilding>().CurrentAmount;
            var text = string.Format(LanguageManager.getText(2798),
                Mathf.RoundToInt(currentAmount), Mathf.RoundToInt(maxStorage));

            SetText(text);
        }
    }
}
