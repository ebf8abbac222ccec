/*
 * Builds a queued GET to /admin/resources that takes no arguments; it shares its prefix with the
 * decrease request but stops there.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminFillUpResourcesInBaseRequest : ClientRequest
    {
        public AdminFillUpResourcesInBaseRequest()
        {
            Method = RequestMethod.Get;
            Endpoint = "/admin/resources";
            MustBeQueued = true;
        }
    }
}
