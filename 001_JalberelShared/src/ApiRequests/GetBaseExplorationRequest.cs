/*
 * Builds a GET with no data for a base's exploration subpath; unlike the other base reads, it is
 * flagged MustBeQueued.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetBaseExplorationRequest : ClientRequest
	{
		public GetBaseExplorationRequest(int baseId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/bases/" + baseId + "/exploration";
			MustBeQueued = true;
		}
	}
}
