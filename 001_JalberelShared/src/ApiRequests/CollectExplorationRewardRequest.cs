/*
 * Builds a PATCH to one exploration of a base that sets IsCollected to true, on the same path used
 * to begin, cancel and speed it up.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class CollectExplorationRewardRequest : ClientRequest
	{
		public CollectExplorationRewardRequest(int baseId, int explorationId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/exploration/" + explorationId;
			Data = new Dictionary<string, object>
			{
				{ "IsCollected", true }
			};
		}
	}
}
