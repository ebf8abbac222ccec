using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Shared.Attacks;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// The outcome of an attack, as the bases and units stood when it arrived.
    /// </summary>
    public class SharedAttackReport
    {
        public int Id;
        public int AttackId;
        public AttackType AttackType;
        public int TargetBaseId;
        public BaseType TargetBaseType;
        public int TargetBaseOwnerUserId;
        public long AttackDepartureTime;
        public long AttackArrivalTime;
        public AttackContext AttackContext;
    }
}
