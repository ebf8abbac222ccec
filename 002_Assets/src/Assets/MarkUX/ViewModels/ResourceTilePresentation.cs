/*
 * Holds display text for a resource tile and rebuilds its troop list from the units in a base,
 * with one entry per unit type and counts summed.
 */
using System.Linq;
using Jalberel.Shared.Models.Dto;
using UnityEngine;
using System;

namespace Assets.MarkUX.ViewModels
{
    public class ResourceTilePresentation : BasePresentation
    {
        public Sprite ResourceImage;
        
        public string Resource;

        public string Amount;

        public string Remaining;
        
        public string GatheringSpeedPerHour;

        public string TimeUntilFull;

        public string AmountCarrying;

        public bool CanOccupy;

        public ResourceTilePresentation()
        {
            // Troops starts empty so LoadTroops can clear and refill it.
            Troops = new System.Collections.Generic.List<TroopPresentation>();
        }

        public void LoadTroops(ClientBase clientBase, bool showTroopNumbers)
        {
            Troops.Clear();

            // When numbers are hidden, entries get a dark tint at 80% opacity instead of white.
            var color = showTroopNumbers ? new Color(1, 1, 1, 1) : new Color(0, 0, 0, 0.8f);

            // Units sharing an ObjectId merge, so counts 3 and 4 become one entry of 7.
            var troops = clientBase.UnitsCurrentlyInBase().GroupBy(p => p.ObjectId).ToDictionary(key => key.Key, value => value.Sum(p => p.Count));
            
            for (int j = 0; j < troops.Count; j++)
            {
                var troop = troops.ElementAt(j);
                // The sprite is looked up by the ObjectId cast to int, as text.
                var troopPresentation = new TroopPresentation
                    {
                        Image = SpriteManager.Instance.Sprites[((int)troop.Key).ToString()],
                        Amount = showTroopNumbers ? troop.Value.ToString() : "?",
                        Color = color
                };

                Troops.Add(troopPresentation);
            }
        }
    }
}
