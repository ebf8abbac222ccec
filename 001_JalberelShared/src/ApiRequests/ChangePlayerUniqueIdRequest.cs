/*
 * Builds a PATCH to /users/{userId} that sends the new Unique value together with UserHash, the
 * same two keys LoginUserRequest sends.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class ChangePlayerUniqueIdRequest : ClientRequest
	{
		public ChangePlayerUniqueIdRequest(int userId, string newUnique, string userHash)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/users/" + userId;
			Data = new Dictionary<string, object>
			{
				{ "Unique", newUnique },
				{ "UserHash", userHash }
			};
		}
	}
}
