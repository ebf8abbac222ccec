/*
 * Builds a DELETE on /session that takes no arguments and no data; it is the only DELETE among
 * these requests.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class LogoutUserRequest : ClientRequest
    {
        public LogoutUserRequest()
        {
            Method = RequestMethod.Delete;
            Endpoint = "/session";
        }
    }
}
