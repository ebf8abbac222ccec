/*
 * Builds a queued GET to /admin/levelup that can name a target level.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminLevelUpRequest : ClientRequest
    {
        public AdminLevelUpRequest(int? toLevel = null)
        {
            Method = RequestMethod.Get;
            Endpoint = "/admin/levelup";
            // Level is written only when a value is passed, so a call with null sends no Level
            // key.
            if (toLevel != null)
            {
                Data["Level"] = toLevel;
            }
            MustBeQueued = true;
        }
    }
}
