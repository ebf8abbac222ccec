/*
 * Builds a POST to one alliance's chat with the message under Text, the same key that global chat
 * and alliance messages use.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class SendAllianceChatMessageRequest : ClientRequest
	{
		public SendAllianceChatMessageRequest(int allianceId, string message)
		{
			Method = RequestMethod.Post;
			Endpoint = "/alliances/" + allianceId + "/chat";
			Data = new Dictionary<string, object>
			{
				{ "Text", message }
			};
		}
	}
}
