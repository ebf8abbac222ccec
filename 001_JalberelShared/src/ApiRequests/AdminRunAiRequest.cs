/*
 * Builds a GET to /admin/ai that takes no arguments and sets neither RequiresSession nor
 * IsServerRequest.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminRunAiRequest : ClientRequest
    {
        public AdminRunAiRequest()
        {
            Method = RequestMethod.Get;
            Endpoint = "/admin/ai";
        }
    }
}
