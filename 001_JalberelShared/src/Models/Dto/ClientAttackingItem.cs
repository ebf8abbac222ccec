/*
 * Counts one unit type in an attack, together with the user and base it belongs to.
 */
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Dto {

    public class ClientAttackingItem {
        public GameObjectId GameObjectId;
        public int UserId;
        public int BaseId;

        public int Count;
    }
}
