/*
 * Builds a queued PATCH against one user's record. It sends the gold amount together with the
 * purchase receipts, the store item id and the platform store, so the amount travels with its
 * purchase details.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;

namespace Jalberel.Shared.ApiRequests
{
    public class AddGoldRequest : ClientRequest
    {
        public AddGoldRequest(int userId, int newAmount, ISharedPurchaseReceipt[] purchaseReceipts, string storeItemId, PlatformStore platformStore)
        {
            Method = RequestMethod.Patch;
            Endpoint = "/users/" + userId;
            // newAmount is sent under "Gold" exactly as given, and this class does no arithmetic
            // on it; the other three keys come from the shared Globals.DataKeys names.
            Data = new Dictionary<string, object>
            {
                {
                    "Gold", newAmount
                },
                {
                    Globals.DataKeys.Receipts, purchaseReceipts
                },
                {
                    Globals.DataKeys.StoreItemId, storeItemId
                },
                {
                    Globals.DataKeys.PlatformStore, platformStore
                }
            };
            MustBeQueued = true;
        }
    }
}
