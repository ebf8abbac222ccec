/*
 * Builds a PATCH to one exploration of a base whose only data is StartTime set to 1;
 * CancelExplorationRequest sends 0 to the same path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class BeginExplorationRequest : ClientRequest
	{
		public BeginExplorationRequest(int baseId, int explorationId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/exploration/" + explorationId;
			Data = new Dictionary<string, object>
			{
				{ Globals.DataKeys.StartTime, 1 }
			};
		}
	}
}
