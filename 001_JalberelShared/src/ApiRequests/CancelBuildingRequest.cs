/*
 * Builds a queued PATCH to one building of a base that sets Level to previousLevel, the same key
 * UpgradeBuildingRequest sets to toLevel.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class CancelBuildingRequest : ClientRequest
	{
		public CancelBuildingRequest(int baseId, long buildingId, int previousLevel)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "Level", previousLevel }
			};
		}
	}
}
