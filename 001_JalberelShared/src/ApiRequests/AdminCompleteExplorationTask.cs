/*
 * Builds a queued PATCH to /admin/exploration/{id} for one exploration task and sets no data of
 * its own.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminCompleteExplorationTask : ClientRequest
    {
        public AdminCompleteExplorationTask(int id)
        {
            Method = RequestMethod.Patch;
            Endpoint = "/admin/exploration/" + id;
            MustBeQueued = true;
        }
    }
}
