/*
 * Describes a user taking part in an attack, with the loot gained, the bases involved, experience
 * before and gained, alliance, role and a modifier handler.
 */
using System.Collections.Generic;
using Jalberel.Shared.Handlers.Modifiers;

namespace Jalberel.Shared.Models.Shared.Attacks {

    public class AttackUser {
        public List<SharedResource> Loot = new List<SharedResource>();
        public List<int> BaseIds = new List<int>();

        public int Id;
        public string Name;
        public int Xp;
        public int XpGained;
        public float Power;
        public int AllianceId;
        public AttackUserType AttackUserType;

        public IModifierHandler ModifierHandler;
    }
}
