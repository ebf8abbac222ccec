/*
 * Represents a world base on the client, with its bounds, type, owner and placed world objects.
 * The filter methods sort WorldObjects by each object's category, which is looked up in the global
 * game object table. Each of them returns a new list, or null when WorldObjects is null.
 */
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Dto {

    public class ClientBase {
        public Bounds Bounds;
        public BaseType BaseType;
        public BaseOccupationState OccupationState;
        public string Name;
        public int Id;
        public long AvailableFrom;
        public int UserId;
        public WorldBaseSize WorldBaseSize;
        public long WorldObjectsLastUpdated;

        public List<ClientWorldObject> WorldObjects = new List<ClientWorldObject>();

        public List<ClientWorldObject> Buildings() {
            return WorldObjects == null ? null : WorldObjects.Where(p => p.IsBuilding()).ToList();
        }

        public List<ClientWorldObject> Units() {
            return WorldObjects == null ? null : WorldObjects.Where(p => p.IsUnit()).ToList();
        }

        public List<ClientWorldObject> Obstacles() {
            return WorldObjects == null ? null : WorldObjects.Where(p => p.IsObstacle()).ToList();
        }

        /// <summary>
        /// Keeps only the units whose UserId equals the base's, so units from other users that are
        /// stationed here are left out.
        /// </summary>
        public List<ClientWorldObject> UnitsOwnedByBase() {
            return WorldObjects == null ? null : WorldObjects.Where(p => p.IsUnit() && p.UserId == UserId).ToList();
        }

        /// <summary>
        /// True when BaseType is one of the types that GameSettings lists as resource tiles.
        /// </summary>
        public bool IsResourceTile() {
            return GameSettings.ResourceTileBaseTypes().Contains(BaseType);
        }

        public override string ToString() {
            return string.Format("Id: {0}, Type: {1}, Name: {2}, UserId: {3}, Bounds: {4}", Id, BaseType, Name, UserId, Bounds);
        }
    }
}
