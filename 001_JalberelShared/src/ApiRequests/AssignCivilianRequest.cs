/*
 * Builds a queued PATCH on one civilian of a user, /users/{userId}/civilians/{civilianId}, and
 * sends the destination base id under "BaseId".
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AssignCivilianRequest : ClientRequest
    {
        public AssignCivilianRequest(int userId, int civilianId, int newBaseId)
        {
            Method = RequestMethod.Patch;
            Endpoint = "/users/" + userId + "/civilians/" + civilianId;
            Data["BaseId"] = newBaseId;
            MustBeQueued = true;
        }
    }
}
