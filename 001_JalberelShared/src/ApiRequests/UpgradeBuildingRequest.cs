/*
 * Builds a queued PATCH to one building of a base whose only data is Level set to toLevel;
 * CancelBuildingRequest sends the same key with the previous level.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class UpgradeBuildingRequest : ClientRequest
	{
		public UpgradeBuildingRequest(int baseId, long buildingId, int toLevel)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "Level", toLevel }
			};
		}
	}
}
