/*
 * Represents one placed object or stack of units in a base, with its timing, bounds and state
 * flags. Its type data comes from the global game object table keyed by ObjectId, and the Is
 * methods classify the object through that entry's category.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Dto {

    public class ClientWorldObject {
        public long Id;
        /// <summary>
        /// Starts at 1, so an object counts as a single item unless it is set otherwise.
        /// </summary>
        public int Count = 1;
        public GameObjectId ObjectId;
        public int UserId;
        public int BaseId;
        public int SourceBaseId = 0;
        public long AvailableFrom;
        public long? AvailableTo;

        public long StartTime;
        public long? BuiltIn;

        public bool IsDonated;
        public Bounds Bounds;

        public bool IsDamaged;
        public bool IsBoosted;
        public int AssignedWorkers;
        public int InternalLevel;

        public SharedGameObject GameObject {
            get {
                return Globals.GameObjects.AllGameObjects[ObjectId];
            }
        }

        public bool IsObstacle() {
            return SharedGameObject.CategoryIsObstacle(GetCategory());
        }
        public bool IsBuilding() {
            return SharedGameObject.CategoryIsBuilding(GetCategory());
        }
        public bool IsUnit() {
            return SharedGameObject.CategoryIsUnit(GetCategory());
        }
        public ObjectCategory GetCategory() {
            return Globals.GameObjects.AllGameObjects[ObjectId].Category;
        }
        public override string ToString() {
            return ObjectId.ToString();
        }
    }
}
