/*
 * Builds a GET with no data and no path parameters for /assets.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetAssetsRequest : ClientRequest
	{
		public GetAssetsRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/assets";
		}
	}
}
