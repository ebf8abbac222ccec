/*
 * Names one alliance that takes part in an attack.
 */
namespace Jalberel.Shared.Models.Shared.Attacks {
    public class AttackAlliance {
        public int Id;
        public string Name;
    }
}
