/*
 * Adds owner, alliance, power, experience and jammer details to a base that belongs to a player.
 */
namespace Jalberel.Shared.Models.Dto {
    public class ClientPlayerBase : ClientBase {
        public long JammerDate;
        public float Power;
        public int Xp;
        public string AllianceName;
        public string UserName;
        public int AllianceId;
    }
}
