/*
 * Adds how many of a unit stack were killed in an attack.
 */
namespace Jalberel.Shared.Models.Shared.Attacks {

    public class AttackUnit : AttackItem {
        public int CountKilled;      
    }
}
