/*
 * Builds a GET to the admin disable-jammer path for one base; for baseId 12 the path is
 * /admin/disablejammer/12.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminDisableJammerRequest : ClientRequest
    {
        public AdminDisableJammerRequest(int baseId)
        {
            Method = RequestMethod.Get;
            Endpoint = "/admin/disablejammer/" + baseId;
        }
    }
}
