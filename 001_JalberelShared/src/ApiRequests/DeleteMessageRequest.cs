/*
 * Builds a DELETE with no data to /messages/{messageId}, the same path MarkMessageAsReadRequest
 * targets.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class DeleteMessageRequest : ClientRequest
	{
		public DeleteMessageRequest(int messageId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/messages/" + messageId;
		}
	}
}
