using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// for displaying rewards before collecting them.
    /// </summary>
    public interface ISharedReward
    {
        /// <summary>
        /// the type of reward
        /// </summary>
        RewardType Type { get; set; }

        /// <summary>
        /// the amount of reward
        /// </summary>
        Span Span { get; set; }
    }
}
