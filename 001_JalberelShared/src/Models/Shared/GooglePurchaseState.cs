/*
 * Purchase outcome states, with Purchased at 0 as the default.
 */
namespace Jalberel.Shared.Models.Shared
{
    public enum GooglePurchaseState
    {
        Purchased = 0,
        Cancelled = 1,
        Refunded = 2
    }
}
