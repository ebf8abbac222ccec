/*
 * Describes a base in an attack, with its type, owner, bounds and resources.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Shared.Attacks {

    public class AttackBase {
        public int Id;

        public string Name;
        public BaseType Type;
        public int UserId;

        public Bounds Bounds;
        public List<SharedResource> Resources;
    }
}
