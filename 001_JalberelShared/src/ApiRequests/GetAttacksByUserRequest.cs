/*
 * Builds a GET with no data for the attacks subpath of one user.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetAttacksByUserRequest : ClientRequest
	{
		public GetAttacksByUserRequest(int userId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/users/" + userId + "/attacks";
		}
	}
}
