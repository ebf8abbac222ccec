/*
 * Builds a queued PATCH to one building that sets AssignedWorkers; one constructor takes the ids
 * and count directly, the other reads BaseId, Id and AssignedWorkers from a ClientWorldObject.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class ChangeNumWorkersRequest : ClientRequest
	{
		public ChangeNumWorkersRequest(int baseId, long buildingId, int newNumWorkers)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "AssignedWorkers", newNumWorkers }
			};
		}

		/// <summary>
		/// The count is read from the object at construction time, so AssignedWorkers must already
		/// hold the new value before this is built.
		/// </summary>
		public ChangeNumWorkersRequest(ClientWorldObject worldObject)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + worldObject.BaseId + "/buildings/" + worldObject.Id;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "AssignedWorkers", worldObject.AssignedWorkers }
			};
		}
	}
}
