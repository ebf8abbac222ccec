/*
 * Builds a queued PATCH to one building of a base whose only data is AvailableFrom set to 1, the
 * value the speed-up requests also send.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class FinishBuildingRequest : ClientRequest
	{
		public FinishBuildingRequest(int baseId, long buildingId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "AvailableFrom", 1 }
			};
		}
	}
}
