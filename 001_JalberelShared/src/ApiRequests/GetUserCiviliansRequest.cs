/*
 * Builds a GET for one user's civilian list at /users/{userId}/civilians; it does not set
 * MustBeQueued.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class GetUserCiviliansRequest : ClientRequest
    {
        public GetUserCiviliansRequest(int userId)
        {
            Method = RequestMethod.Get;
            Endpoint = "/users/" + userId + "/civilians";
        }
    }
}
