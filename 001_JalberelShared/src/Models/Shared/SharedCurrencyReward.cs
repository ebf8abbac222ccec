using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// A reward of a resource; Span gives the range it is drawn from.
    /// </summary>
    public class SharedCurrencyReward : ISharedReward
    {
        public RewardType Type { get; set; } = RewardType.CurrencyReward;
        public Span Span { get; set; }
        public SharedResource Resource;
    }
}
