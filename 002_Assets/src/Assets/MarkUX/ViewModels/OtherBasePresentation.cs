/*
 * Presents another player's base. It reuses BasePresentation and starts with an empty Troops list.
 * LoadTroops rebuilds that list from the base's buildings. Buildings are kept if they are
 * available or have a level of at least 1, then grouped by object id. Each defense building type
 * gets one entry, whose count is hidden.
 */
namespace Assets.MarkUX.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Jalberel.Shared;
    using global::Jalberel.Shared.Enums;
    using global::Jalberel.Shared.Models.Dto;
    using global::Jalberel.Shared.Models.Shared;

    using UnityEngine;

    public class OtherBasePresentation : BasePresentation
    {
        public string Power;

        public OtherBasePresentation() : base()
        {
            Troops = new List<TroopPresentation>();
        }

        public void LoadTroops(ClientBase clientBase)
        {
            // Clearing first means repeated calls do not add entries on top of earlier ones.
            Troops.Clear();

            // Keeps buildings that are available by server time or already have a level of at
            // least 1, then sums Count per object id; two entries with Count 2 and 3 give 5.
            var buildingsDict = clientBase.Buildings()
                .Where(p => p.AvailableFrom <= Server.TimeStamp || p.CurrentLevel() >= 1)
                .GroupBy(p => p.ObjectId)
                .ToDictionary(key => key.Key, value => value.Sum(p => p.Count));

            for (int index = 0; index < buildingsDict.Count; index++)
            {
                // Entries follow the dictionary's own enumeration order, so the troop list order
                // is not sorted.
                var entry = buildingsDict.ElementAt(index);

                // The object id must exist in Globals.GameObjects.Buildings.
                var building = Globals.GameObjects.Buildings[entry.Key];

                if (building.IsDefenseBuilding())
                {
                    // The sprite is keyed by the numeric object id, as for the own base's troops. The
                    // real count is deliberately hidden as "?", with a dark translucent tint.
                    var troops = new TroopPresentation
                    {
                        Image = SpriteManager.Instance.Sprites[((int) entry.Key).ToString()],
                        Amount = "?",
                        Color = new Color(0.0f, 0.0f, 0.0f, 0.8f),
                    };

                    Troops.Add(troops);
                }
            }
        }
    }
}
