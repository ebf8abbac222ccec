/*
 * Builds a queued DELETE with no data for one unit production entry, addressed by base, building
 * and production id in the path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class CancelUnitProductionRequest : ClientRequest
	{
		public CancelUnitProductionRequest(int baseId, long buildingId, long productionId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId + "/units/" + productionId;
			MustBeQueued = true;
		}
	}
}
