/*
 * Builds a GET with no data and no path parameters for /messages.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetMessagesRequest : ClientRequest
	{
		public GetMessagesRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/messages";
		}
	}
}
