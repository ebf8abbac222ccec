/*
 * Builds a GET whose path carries the user, the achievement and the level, for example
 * /users/3/achievements/9/collect/2; it sets MustBeQueued to false explicitly.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class CollectAchievementRewardRequest : ClientRequest
    {
        public CollectAchievementRewardRequest(int userId, int achievementId, int achievementLevel)
        {
            Method = RequestMethod.Get;
            Endpoint = "/users/" + userId + "/achievements/" + achievementId + "/collect/" + achievementLevel;
            MustBeQueued = false;
        }
    }
}
