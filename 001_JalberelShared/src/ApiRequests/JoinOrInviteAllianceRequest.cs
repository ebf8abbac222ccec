/*
 * Builds a POST to an alliance's requests collection with a Message and the UserId;
 * RejectNewAllianceMemberRequest deletes entries there by request id.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class JoinOrInviteAllianceRequest : ClientRequest
	{
		public JoinOrInviteAllianceRequest(int allianceId, string message, int userId)
		{
			Method = RequestMethod.Post;
			Endpoint = "/alliances/" + allianceId + "/requests";
			Data = new Dictionary<string, object>
			{
				{"Message", message },
				{"UserId", userId }
			};
		}
	}
}
