/*
 * Builds a DELETE with the same path shape as KickAllianceMemberRequest; the user removed depends
 * only on userId.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class LeaveAllianceRequest : ClientRequest
	{
		public LeaveAllianceRequest(int allianceId, int userId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/alliances/" + allianceId + "/members/" + userId;
		}
	}
}
