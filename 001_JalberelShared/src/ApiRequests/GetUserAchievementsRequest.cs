/*
 * Builds a GET for one user's achievement list at /users/{userId}/achievements; it does not set
 * MustBeQueued.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class GetUserAchievementsRequest : ClientRequest
    {
        public GetUserAchievementsRequest(int userId)
        {
            Method = RequestMethod.Get;
            Endpoint = "/users/" + userId + "/achievements";
        }
    }
}
