/*
 * Defines a unit type's attack, hitpoints, carry capacity, slots, speed and experience.
 */
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared {
    public class SharedUnit : SharedGameObject {
        public int AttackAgainstAir;
        public int AttackAgainstBuildings;
        public int AttackAgainstInfantry;
        public int AttackAgainstVehicles;
        public int CarryCapacity;
        public int Hitpoints;
        public int Slots;
        public int Speed;
        public int Xp;

        /// <summary>
        /// Air, Vehicle and Infantry targets each have their own value, and every other category,
        /// including all building types and Obstacle, uses AttackAgainstBuildings.
        /// </summary>
        public int AttackValueAgainst(ObjectCategory category) {
            switch(category) {
                case ObjectCategory.Air:
                    return AttackAgainstAir;
                case ObjectCategory.Vehicle:
                    return AttackAgainstVehicles;
                case ObjectCategory.Infantry:
                    return AttackAgainstInfantry;
                default:
                    return AttackAgainstBuildings;
            }
        }

        /// <summary>
        /// Adds the four attack values, so 5, 3, 2 and 0 give 10.
        /// </summary>
        public int TotalAttackValue { get { return AttackAgainstBuildings + AttackAgainstAir + AttackAgainstInfantry + AttackAgainstVehicles; } }
    }
}
