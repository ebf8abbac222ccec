/*
 * Builds a PATCH to one exploration of a base that sets StartTime to 0; BeginExplorationRequest
 * sends 1 to the same path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class CancelExplorationRequest : ClientRequest
	{
		public CancelExplorationRequest(int baseId, int explorationId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/exploration/" + explorationId;
			Data = new Dictionary<string, object>
			{
				{ Globals.DataKeys.StartTime, 0 }
			};
		}
	}
}
