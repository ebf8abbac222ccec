/*
 * Builds a GET to /buildings with RequiresSession set to false, as the obstacle and unit list
 * requests also do.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class GetBuildingsRequest : ClientRequest
    {
        public GetBuildingsRequest()
        {
            Method = RequestMethod.Get;
            Endpoint = "/buildings";
            RequiresSession = false;
        }
    }
}
