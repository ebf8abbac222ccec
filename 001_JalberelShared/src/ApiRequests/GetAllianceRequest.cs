/*
 * Builds a GET with no data for one alliance at /alliances/{allianceId}.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetAllianceRequest : ClientRequest
	{
		public GetAllianceRequest(int allianceId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/alliances/" + allianceId;
		}
	}
}
