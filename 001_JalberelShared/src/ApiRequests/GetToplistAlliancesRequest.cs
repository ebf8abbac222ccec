/*
 * Builds a GET with no data for /toplist/alliances; the players toplist uses a sibling path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetToplistAlliancesRequest : ClientRequest
	{
		public GetToplistAlliancesRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/toplist/alliances";
		}
	}
}
