/*
 * Builds a GET with no data for one message at /messages/{messageId}.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class MarkMessageAsReadRequest : ClientRequest
	{
		public MarkMessageAsReadRequest(int messageId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/messages/" + messageId;
		}
	}
}
