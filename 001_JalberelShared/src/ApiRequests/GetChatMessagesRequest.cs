/*
 * Builds a GET with no data for /chat; SendChatMessageRequest posts there.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetChatMessagesRequest : ClientRequest
	{
		public GetChatMessagesRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/chat";
		}
	}
}
