/*
 * Builds a POST to an alliance's members collection that names the joining user through UserId in
 * the data.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class JoinAllianceRequest : ClientRequest
	{
		public JoinAllianceRequest(int allianceId, int userId)
		{
			Method = RequestMethod.Post;
			Endpoint = "/alliances/" + allianceId + "/members";
			Data = new Dictionary<string, object>
			{
				{"UserId", userId }
			};
		}
	}
}
