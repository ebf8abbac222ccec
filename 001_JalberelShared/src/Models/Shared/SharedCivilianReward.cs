/*
 * A reward of civilians whose Type is preset, so serialized rewards name their kind.
 */
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// A reward of civilians.
    /// </summary>
    public class SharedCivilianReward : ISharedReward
    {
        /// <summary>
        /// SharedRewardJsonConverter reads this value to choose the class.
        /// </summary>
        public RewardType Type { get; set; } = RewardType.CivilianReward;
        public Span Span { get; set; }
        public int Count;
    }
}
