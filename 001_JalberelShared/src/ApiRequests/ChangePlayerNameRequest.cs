/*
 * Builds a PATCH to /users/{userId} carrying only the Name key with the new player name.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class ChangePlayerNameRequest : ClientRequest
	{
		public ChangePlayerNameRequest(int userId, string newName)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/users/" + userId;
			Data = new Dictionary<string, object>
			{
				{ "Name", newName }
			};
		}
	}
}
