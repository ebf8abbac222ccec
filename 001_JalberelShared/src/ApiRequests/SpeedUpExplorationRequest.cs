/*
 * Builds a PATCH to one exploration of a base with AvailableFrom set to 1; unlike the building and
 * unit speed-ups, it is not flagged MustBeQueued.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class SpeedUpExplorationRequest : ClientRequest
	{
		public SpeedUpExplorationRequest(int baseId, int explorationId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/exploration/" + explorationId;
			Data = new Dictionary<string, object>
			{
				{ "AvailableFrom", 1 }
			};
		}
	}
}
