/*
 * Builds a GET with no data for one alliance's requests subpath, where JoinOrInviteAllianceRequest
 * posts.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetAllianceRequestsRequest : ClientRequest
	{
		public GetAllianceRequestsRequest(int allianceId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/alliances/" + allianceId + "/requests";
		}
	}
}
