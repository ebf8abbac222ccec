/*
 * Builds a queued GET with no data to the collect subpath of one building in a base.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class CollectResourceRequest : ClientRequest
	{
		public CollectResourceRequest(int baseId, long buildingId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId + "/collect";
			MustBeQueued = true;
		}
	}
}
