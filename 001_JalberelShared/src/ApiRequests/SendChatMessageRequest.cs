/*
 * Builds a POST to /chat whose only data is the message under Text.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class SendChatMessageRequest : ClientRequest
	{
		public SendChatMessageRequest(string message)
		{
			Method = RequestMethod.Post;
			Endpoint = "/chat";
			Data = new Dictionary<string, object>
			{
				{ "Text", message }
			};
		}
	}
}
