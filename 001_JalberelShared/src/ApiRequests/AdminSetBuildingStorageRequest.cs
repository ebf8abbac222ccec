/*
 * Builds a queued PATCH on the same admin building path as the level request, writing the float
 * storage value under the shared Storage key instead of Level.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminSetBuildingStorageRequest : ClientRequest
    {
        public AdminSetBuildingStorageRequest(long buildingId, float storage)
        {
            Method = RequestMethod.Patch;
            Endpoint = "/admin/buildings/" + buildingId;
            Data[Globals.DataKeys.Storage] = storage;
            MustBeQueued = true;
        }
    }
}
