/*
 * Builds a queued PATCH on /admin/buildings/{buildingId} that writes Level; the storage request
 * uses the same path and differs only in the key it writes.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminSetBuildingLevelRequest : ClientRequest
    {
        public AdminSetBuildingLevelRequest(long buildingId, int level)
        {
            Method = RequestMethod.Patch;
            Endpoint = "/admin/buildings/" + buildingId;
            Data["Level"] = level;
            MustBeQueued = true;
        }
    }
}
