/*
 * Holds the shared definition of a game object type and sorts categories into buildings, units and
 * obstacles. Client world objects use the same static checks, so a new ObjectCategory value falls
 * into none of the three groups until it is added to a switch.
 */
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared {

    public class SharedGameObject {
        public GameObjectId Id;
        public int DescrTextId = 1;
        public int NameTextId;
        /// <summary>
        /// A new definition counts as a building unless Category is set.
        /// </summary>
        public ObjectCategory Category = ObjectCategory.AnyBuilding;
        public bool IsDisabled = false;

        public bool IsBuilding() {
            return CategoryIsBuilding(Category);
        }
        public bool IsUnit() {
            return CategoryIsUnit(Category);
        }
        public bool IsObstacle() {
            return CategoryIsObstacle(Category);
        }

        public static bool CategoryIsBuilding(ObjectCategory category) {
            switch(category) {
                case ObjectCategory.AnyBuilding:
                case ObjectCategory.DefenseBuilding:
                case ObjectCategory.OtherBuilding:
                case ObjectCategory.ResearchBuilding:
                case ObjectCategory.ResourceBuilding:
                case ObjectCategory.SlotBuilding:
                case ObjectCategory.UnitProductionBuilding:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only Air, Infantry and Vehicle count as units, and every other category returns false.
        /// </summary>
        public static bool CategoryIsUnit(ObjectCategory category) {
            switch(category) {
                case ObjectCategory.Air:
                case ObjectCategory.Infantry:
                case ObjectCategory.Vehicle:
                    return true;
            }
            return false;
        }

        public static bool CategoryIsObstacle(ObjectCategory category) {
            switch(category) {
                case ObjectCategory.Obstacle:
                    return true;
            }
            return false;
        }
    }
}
