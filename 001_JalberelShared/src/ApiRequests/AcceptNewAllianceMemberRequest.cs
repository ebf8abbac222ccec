/*
 * Builds a POST to an alliance's requests endpoint that carries the accepted user's id under
 * "UserId"; for allianceId 7 the path is /alliances/7/requests.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AcceptNewAllianceMemberRequest : ClientRequest
    {
        public AcceptNewAllianceMemberRequest(int allianceId, int userId)
        {
            Method = RequestMethod.Post;
            Endpoint = "/alliances/" + allianceId + "/requests";
            Data = new Dictionary<string, object>
            {
                {
                    "UserId", userId
                }
            };
        }
    }
}
