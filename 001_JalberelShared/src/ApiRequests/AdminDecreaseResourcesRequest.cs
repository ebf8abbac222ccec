/*
 * Builds a queued GET to /admin/resources/decrease that takes no arguments and sets no data of its
 * own.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminDecreaseResourcesRequest : ClientRequest
    {
        public AdminDecreaseResourcesRequest()
        {
            Method = RequestMethod.Get;
            Endpoint = "/admin/resources/decrease";
            MustBeQueued = true;
        }
    }
}
