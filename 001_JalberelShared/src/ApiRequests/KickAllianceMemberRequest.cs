/*
 * Builds a DELETE with no data for one member of an alliance, addressed by alliance id and user
 * id.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class KickAllianceMemberRequest : ClientRequest
	{
		public KickAllianceMemberRequest(int allianceId, int userId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/alliances/" + allianceId + "/members/" + userId;
		}
	}
}
