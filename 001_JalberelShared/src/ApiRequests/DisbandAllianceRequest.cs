/*
 * Builds a DELETE with no data to /alliances/{allianceId}, the path UpdateAllianceInfoRequest
 * patches.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class DisbandAllianceRequest : ClientRequest
	{
		public DisbandAllianceRequest(int allianceId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/alliances/" + allianceId;
		}
	}
}
