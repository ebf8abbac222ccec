/*
 * Builds a queued GET that completes an achievement task through the admin path, sending the task
 * level under the shared TaskLevel key; if no level is given, the level sent is 1.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminCompleteAchievementTaskRequest : ClientRequest
    {
        public AdminCompleteAchievementTaskRequest(int taskId, int taskLevel = 1)
        {
            Method = RequestMethod.Get;
            Endpoint = "/admin/achievements/" + taskId + "/complete";
            Data = new Dictionary<string, object>
            {
                {
                    Globals.DataKeys.TaskLevel, taskLevel
                }
            };
            MustBeQueued = true;
        }
    }
}
