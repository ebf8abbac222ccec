/*
 * Builds a queued PATCH to one building of a base whose only data is IsDamaged set to false.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class RepairBuildingRequest : ClientRequest
	{
		public RepairBuildingRequest(int baseId, long buildingId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "IsDamaged", false }
			};
		}
	}
}
