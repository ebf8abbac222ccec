/*
 * Diplomatic states, including the pending truce and treaty requests; None is 0.
 */
namespace Jalberel.Shared.Enums
{
    public enum DiplomacyState
    {
        None = 0,
        Neutral = 1,
        War = 2,
        Treaty = 3,
        TruceRequested = 4,
        TreatyRequested = 5,
    }
}
