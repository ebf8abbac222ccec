/*
 * Builds a POST to an alliance's messages subpath with the message under Text;
 * SendAllianceChatMessageRequest posts to the chat subpath instead.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class SendAllianceMessageRequest : ClientRequest
	{
		public SendAllianceMessageRequest(int allianceId, string message)
		{
			Method = RequestMethod.Post;
			Endpoint = "/alliances/" + allianceId + "/messages";
			Data = new Dictionary<string, object>
			{
				{ "Text", message }
			};
		}
	}
}
