/*
 * Builds a GET to a world's AI path under /server/ and flags it as a server request that needs no
 * session.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class WorldAiRequest : ClientRequest
    {
        public WorldAiRequest(string worldId)
        {
            Method = RequestMethod.Get;
            Endpoint = "/server/worlds/" + worldId + "/ai";
            IsServerRequest = true;
            RequiresSession = false;
        }
    }
}
