/*
 * Builds a PATCH to /users/{userId} carrying only the Language key, the same path the player name
 * and unique id changes use.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class ChangeLanguageRequest : ClientRequest
	{
		public ChangeLanguageRequest(int userId, string newLanguage)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/users/" + userId;
			Data = new Dictionary<string, object>
			{
				{ "Language", newLanguage }
			};
		}
	}
}
