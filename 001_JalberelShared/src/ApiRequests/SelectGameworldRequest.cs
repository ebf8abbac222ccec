/*
 * Builds a queued GET with no data for one world at /worlds/{worldId}.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class SelectGameworldRequest : ClientRequest
	{
		public SelectGameworldRequest(string worldId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/worlds/" + worldId;
			MustBeQueued = true;
		}
	}
}
