/*
 * Extends the client user with the signed-in player's gold, mutagen, alliance and civilian pool.
 * It decides alliance membership from the Alliance object instead of the inherited id and name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jalberel.Shared.Models.Dto {
    public class ClientMyUser : ClientUser {
        public int Gold;
        public int Mutagen;
        public int MaxCivilians;
        public ClientAlliance Alliance;
        public List<ClientCivilian> CivilianPool = new List<ClientCivilian>();

        /// <summary>
        /// Flattens the world objects of all bases into a new list, which is empty when Bases is
        /// null.
        /// </summary>
        public List<ClientWorldObject> WorldObjects { get { return Bases==null ? new List<ClientWorldObject>() : Bases.SelectMany(p=>p.WorldObjects).ToList(); } }

        public override bool HasAlliance {
            get {
                if (Alliance != null) {
                    if (!string.IsNullOrEmpty(Alliance.Name)) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsLeaderOfAlliance {
            get {
                if (HasAlliance) {
                    return this.Alliance.Leader == this.Id;
                }
                return false;
            }
        }
    }
}
