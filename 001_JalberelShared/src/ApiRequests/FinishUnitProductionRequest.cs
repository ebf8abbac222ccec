/*
 * Builds a queued PATCH to one unit production entry, addressed by base, building and production
 * id, sending AvailableFrom set to 1; CancelUnitProductionRequest deletes the same path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class FinishUnitProductionRequest : ClientRequest
	{
		public FinishUnitProductionRequest(int baseId, long buildingId, long productionId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId + "/units/" + productionId;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "AvailableFrom", 1 }
			};
		}
	}
}
