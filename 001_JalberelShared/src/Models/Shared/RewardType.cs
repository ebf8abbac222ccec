namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// Different Reward types.
    /// Used by ISharedReward interface.
    /// </summary>
    public enum RewardType
    {
        /// <summary>
        /// Keep these numbers fixed, because reward data stores them.
        /// </summary>
        CurrencyReward = 0,
        CivilianReward = 1
    }
}
