/*
 * Builds a GET with no data for /alliances, the path CreateAllianceRequest posts to.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetRecommendedAlliancesRequest : ClientRequest
	{
		public GetRecommendedAlliancesRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/alliances";
		}
	}
}
