/*
 * Builds a GET with no data for the units subpath of one base.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetBaseUnitsRequest : ClientRequest
	{
		public GetBaseUnitsRequest(int baseId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/bases/" + baseId + "/units";
		}
	}
}
