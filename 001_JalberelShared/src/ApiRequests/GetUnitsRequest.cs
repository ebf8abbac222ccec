/*
 * Builds a GET to /units with RequiresSession set to false, as the building and obstacle list
 * requests also do.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class GetUnitsRequest : ClientRequest
    {
        public GetUnitsRequest()
        {
            Method = RequestMethod.Get;
            Endpoint = "/units";
            RequiresSession = false;
        }
    }
}
