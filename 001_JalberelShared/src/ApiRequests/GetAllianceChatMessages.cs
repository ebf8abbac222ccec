/*
 * Builds a GET with no data for one alliance's chat; SendAllianceChatMessageRequest posts to the
 * same path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetAllianceChatMessages : ClientRequest
	{
		public GetAllianceChatMessages(int allianceId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/alliances/" + allianceId + "/chat";
		}
	}
}
