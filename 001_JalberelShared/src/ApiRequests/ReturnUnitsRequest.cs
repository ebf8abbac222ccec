/*
 * Builds a queued PATCH on /bases/{baseId}/units that sends the user id under "UserId"; the new
 * Data dictionary replaces whatever Data held before.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class ReturnUnitsRequest : ClientRequest
    {
        public ReturnUnitsRequest(int baseId, int userId)
        {
            Method = RequestMethod.Patch;
            Endpoint = "/bases/" + baseId + "/units";
            MustBeQueued = true;
            Data = new Dictionary<string, object>
            {
                {
                    "UserId", userId
                }
            };
        }
    }
}
