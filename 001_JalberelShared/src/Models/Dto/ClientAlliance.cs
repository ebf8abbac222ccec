/*
 * Holds an alliance as sent to the client, with settings, counts and a member list that the
 * constructor starts empty so the helpers can run before members are filled in. The helpers look
 * up, remove and count members by user id.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Shared;

namespace Jalberel.Shared.Models.Dto {

    public class ClientAlliance {
        public int Id;
        public string Name;
        public int Leader;
        public string Text;
        public int RequiredLevel;
        public AllianceType Type;
        public int MaxMembers;
        public int MemberCount;
        public float Power;
        public string Image;

        public List<ClientUser> Members;
        public SharedDiplomacy Diplomacy;

        public ClientAlliance() {
            Members = new List<ClientUser>();
        }

        /// <summary>
        /// Scans the list in order and returns false when it is empty.
        /// </summary>
        public bool HasMember(int userId) {
            for(var i = 0; i < Members.Count; i++) {
                if (Members[i].Id == userId) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes only the first member with that id, and does nothing when none matches.
        /// </summary>
        public void RemoveMember(int userId) {
            for(var i = 0; i < Members.Count; i++) {
                if (Members[i].Id == userId) {
                    Members.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Compares the list's Count with MaxMembers, not MemberCount, so with MaxMembers 0 the
        /// alliance counts as full even when it is empty.
        /// </summary>
        public bool IsFull() {
            return Members.Count >= MaxMembers;
        }
    }
}
