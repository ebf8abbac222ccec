/*
 * Builds a GET for /worlds with no data and RequiresSession set to false.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetGameWorldsRequest : ClientRequest
	{
		public GetGameWorldsRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/worlds";
			RequiresSession = false;
		}
	}
}
