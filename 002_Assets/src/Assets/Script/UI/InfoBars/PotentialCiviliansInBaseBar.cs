/*
 * Shows the combined civilian capacity of every LivingQuarters building in the current base, as
 * localized text. During an upgrade preview it appends the capacity gain of the given building
 * moving up one level.
 */
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;

namespace Assets.Script.UI.InfoBars
{
    public class PotentialCiviliansInBaseBar : InfoText
    {
        public PotentialCiviliansInBaseBar(string path) : base(path) {}

        public override void SetValues(ClientWorldObject building, bool isUpgrade)
        {
            var gameBalance = ServiceLocator<IGameBalanceHandler>.Service;
            // Capacity at this building's current level is used only to work out the upgrade gain.
            int capacity = gameBalance.GetLivingQuarterCivilianCapacityByLevel(building.CurrentLevel());
            List<ClientWorldObject> livingQuarters = World.Instance.CurrentBase.Buildings().Where(p => p.ObjectId == GameObjectId.LivingQuarters).ToList();

            int sum = 0;
            // Each living quarters adds the capacity for its own level, and a base without any
            // sums to 0. For example, two at capacities 5 and 12 give 17.
            for (int i = 0; i < livingQuarters.Count; i++)
            {
                sum += gameBalance.GetLivingQuarterCivilianCapacityByLevel(livingQuarters[i].CurrentLevel());
            }

            string text = string.Format(LanguageManager.getText(2946), sum, string.Empty);
            if (isUpgrade)
            {
                int capacityNextLevel = gameBalance.GetLivingQuarterCivilianCapacityByLevel(building.CurrentLevel() + 1);

                // The gain is an integer difference, so it needs no rounding.
                text = string.Format(LanguageManager.getText(2946), sum, "(+" + (capacityNextLevel - capacity) + ")");
            }

            SetText(text);
        }
    }
}
