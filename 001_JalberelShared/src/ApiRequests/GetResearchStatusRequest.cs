/*
 * Builds a GET with no data for the research subpath of one user.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetResearchStatusRequest : ClientRequest
	{
		public GetResearchStatusRequest(int userId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/users/" + userId + "/research";
		}
	}
}
