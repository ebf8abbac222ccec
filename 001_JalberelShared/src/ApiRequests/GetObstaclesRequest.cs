/*
 * Builds a GET to /obstacles with RequiresSession set to false, as the building and unit list
 * requests also do.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class GetObstaclesRequest : ClientRequest
    {
        public GetObstaclesRequest()
        {
            Method = RequestMethod.Get;
            Endpoint = "/obstacles";
            RequiresSession = false;
        }
    }
}
