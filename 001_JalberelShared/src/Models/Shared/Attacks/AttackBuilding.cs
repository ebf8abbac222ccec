/*
 * Adds level, world object id and damage state to a building in an attack.
 */
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared.Attacks {

    public class AttackBuilding : AttackItem {
        public int Level;
        public long WorldObjectId;
        public bool IsDamaged;
    }
}
