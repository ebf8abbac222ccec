/*
 * Builds a GET to the admin path that resolves one attack; for attackId 5 the path is
 * /admin/resolveattack/5.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class AdminResolveAttackRequest : ClientRequest
    {
        public AdminResolveAttackRequest(int attackId)
        {
            Method = RequestMethod.Get;
            Endpoint = "/admin/resolveattack/" + attackId;
        }
    }
}
