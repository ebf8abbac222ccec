/*
 * Builds a queued PATCH on /admin/bases/{baseId} that writes num under the shared CivilianPoolSize
 * key for that base.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminSetCivilianPoolSize : ClientRequest
    {
        public AdminSetCivilianPoolSize(int baseId, int num)
        {
            Method = RequestMethod.Patch;
            Endpoint = "/admin/bases/" + baseId;
            Data[Globals.DataKeys.CivilianPoolSize] = num;
            MustBeQueued = true;
        }
    }
}
