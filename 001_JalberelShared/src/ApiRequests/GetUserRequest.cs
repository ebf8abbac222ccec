/*
 * Builds a GET with no data for one user at /users/{userId}, the path the profile patches target.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetUserRequest : ClientRequest
	{
		public GetUserRequest(int userId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/users/" + userId;
		}
	}
}
