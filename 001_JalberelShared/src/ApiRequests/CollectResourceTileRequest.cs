/*
 * Builds a queued GET that collects a resource tile. The tile id goes into the /bases/{id}/collect
 * path and the user's id goes under "UserId".
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class CollectResourceTileRequest : ClientRequest
    {
        public CollectResourceTileRequest(int resourceTileId, int userId)
        {
            Method = RequestMethod.Get;
            Endpoint = "/bases/" + resourceTileId + "/collect";
            MustBeQueued = true;
            // Assigning a new dictionary replaces whatever Data held before this point.
            Data = new Dictionary<string, object>
            {
                {
                    "UserId", userId
                }
            };
        }
    }
}
