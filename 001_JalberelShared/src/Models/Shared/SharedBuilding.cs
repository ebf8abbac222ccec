using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// A building definition. The per-level tables are indexed by level: Costs[0] is the cost to
    /// construct, Costs[n] the cost to upgrade from level n.
    /// </summary>
    public class SharedBuilding : SharedGameObject {
        public TileSize TileSize;
        public ShopTab ShopTab;
        public int MaxLevel;
        public SharedResource[][] Costs;
        public int[] BuildTimes;
        public float[] MaxStorage;
        public float InitialStorage;
        public int[] Xp;
        public int Hitpoints;
        public int AttackAgainstAir;
        public int AttackAgainstInfantry;
        public int AttackAgainstVehicles;
        /// <summary>
        /// One more of this building may be built at each player level listed.
        /// </summary>
        public int[] UnlocksOneAtLevels;
        public Dictionary<GameObjectId, SharedUnitProduction> UnitsProducedInBuilding;

        public SharedResource[] CostsAtLevel(int level) {
            return Costs[level];
        }

        /// <summary>
        /// True when constructing the building (its first level) costs nothing in any currency.
        /// </summary>
        public bool IsFreeAtLevelOne() {
            foreach(var cost in CostsAtLevel(0)) {
                if (cost.Amount != 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Seconds to build the level; the workers share the work.
        /// </summary>
        public int BuildTimeAtLevel(int level, int numWorkers) {
            return BuildTimes[level] / (numWorkers < 1 ? 1 : numWorkers);
        }

        public float MaxStorageAtLevel(int level) {
            return MaxStorage == null ? 0 : MaxStorage[level];
        }

        public int XpAtLevel(int level) {
            return Xp[level];
        }

        public bool IsDefenseBuilding() {
            return Category == ObjectCategory.DefenseBuilding;
        }

        public bool IsUnitProductionBuilding() {
            return Category == ObjectCategory.UnitProductionBuilding;
        }
    }
}
