/*
 * Builds a DELETE with no data for one entry under an alliance's requests, addressed by alliance
 * id and request id.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class RejectNewAllianceMemberRequest : ClientRequest
	{
		public RejectNewAllianceMemberRequest(int allianceId, int requestId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/alliances/" + allianceId + "/requests/" + requestId;
		}
	}
}
