/*
 * Describes a user as the client sees it, with power, experience, alliance and player bases.
 */
using System.Collections.Generic;

namespace Jalberel.Shared.Models.Dto {

    public class ClientUser {
        public int Id;
        public string Name;
        public string AllianceName;
        public float Power;
        public bool IsDeveloper;

        public int Xp { get; set; }
        public List<ClientPlayerBase> Bases { get; set; }
        public int AllianceId = 0;

        /// <summary>
        /// Needs both an id other than GameSettings.NoAllianceId and a non-empty AllianceName.
        /// ClientMyUser overrides this to check its Alliance object instead.
        /// </summary>
        public virtual bool HasAlliance {
            get {
                if (this.AllianceId != GameSettings.NoAllianceId) {
                    if (!string.IsNullOrEmpty(AllianceName)) {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
