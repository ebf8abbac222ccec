/*
 * Describes an attack between two bases, with departure and arrival times, the attack type, the
 * units involved keyed by object id, and the players taking part. SetUnits replaces AttackingItems
 * with items built from a map of counts.
 */
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Dto {
    public class ClientAttack {
        public int Id;
        public long DepartureTime;
        public long ArrivalTime;
        public AttackType AttackType;
        public Dictionary<GameObjectId, ClientAttackingItem> AttackingItems;
        public int SourceBaseId;
        public int TargetBaseId;
        public ClientBase TargetBase;
        public ClientBase SourceBase;
        public int SourceBaseAllianceId;
        public int TargetBaseAllianceId;
        public List<ClientUser> PlayersInAttack;

        /// <summary>
        /// Reads TargetBase directly, so it throws when only TargetBaseId is filled in.
        /// </summary>
        public Point TargetPoint { get { return TargetBase.Bounds.Center; } }

        public Point SourcePoint { get { return SourceBase.Bounds.Center; } }

        /// <summary>
        /// Builds a new dictionary instead of changing the old one, and each item gets only its
        /// object id and count, so UserId and BaseId stay 0.
        /// </summary>
        public void SetUnits(Dictionary<GameObjectId, int> units) {
            var dictionary = new Dictionary<GameObjectId, ClientAttackingItem>();
            for(var i = 0; i < units.Count; i++) {
                var item = units.ElementAt(i);
                var attackingItem = new ClientAttackingItem() {GameObjectId = item.Key, Count = item.Value};
                dictionary.Add(item.Key, attackingItem);
            }
            AttackingItems = dictionary;
        }
    }
}
