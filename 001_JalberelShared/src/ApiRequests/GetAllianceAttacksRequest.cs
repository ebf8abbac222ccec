/*
 * Builds a GET with no data for the attacks subpath of one alliance.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetAllianceAttacksRequest : ClientRequest
	{
		public GetAllianceAttacksRequest(int allianceId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/alliances/" + allianceId + "/attacks";
		}
	}
}
