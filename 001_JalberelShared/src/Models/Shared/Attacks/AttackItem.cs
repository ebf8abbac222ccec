/*
 * Base data for units and buildings in an attack: object id, owner, base, source base and count.
 */
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared.Attacks {

    public class AttackItem {
        public GameObjectId Id;
        public int UserId;
        public int BaseId;
        public int SourceBaseId;

        public int Count;
    }
}
