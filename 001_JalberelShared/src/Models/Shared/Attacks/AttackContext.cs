/*
 * Collects what is needed to resolve one attack: the users keyed by id, their alliances, both
 * bases, the attack type, the attacking and defending units, the defending buildings, and flags
 * for conquest and for fighting to the last unit.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared.Attacks {

    public class AttackContext {
        public Dictionary<int, AttackUser> Users = new Dictionary<int, AttackUser>();
        public List<AttackAlliance> Alliances = new List<AttackAlliance>();
        public AttackBase SourceBase;
        public AttackBase TargetBase;
        public AttackType AttackType;
        public List<AttackUnit> AttackingUnits = new List<AttackUnit>();
        public List<AttackUnit> DefendingUnits = new List<AttackUnit>();
        public List<AttackBuilding> DefendingBuildings = new List<AttackBuilding>();
        public bool IsTargetBaseConquered;
        public bool FightToLastManStanding;
    }
}
