/*
 * Builds a GET with no data for the requests subpath of one user.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetUserRequestsInvitesRequest : ClientRequest
	{
		public GetUserRequestsInvitesRequest(int userId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/users/" + userId + "/requests";
		}
	}
}
