/*
 * Builds a GET with no data for one base at /bases/{id}.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetBaseRequest : ClientRequest
	{
		public GetBaseRequest(int id)
		{
			Method = RequestMethod.Get;
			Endpoint = "/bases/" + id;
		}
	}
}
