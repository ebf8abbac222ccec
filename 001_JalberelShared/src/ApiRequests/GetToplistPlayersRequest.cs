/*
 * Builds a GET with no data for /toplist/players.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetToplistPlayersRequest : ClientRequest
	{
		public GetToplistPlayersRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/toplist/players";
		}
	}
}
