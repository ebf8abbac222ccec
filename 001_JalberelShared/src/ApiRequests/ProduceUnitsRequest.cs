/*
 * Builds a queued POST to a building's units collection with GameObjectId and Count, from explicit
 * values or from a ClientWorldObject.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class ProduceUnitsRequest : ClientRequest
	{
		public ProduceUnitsRequest(int baseId, long buildingId, GameObjectId objectId, int count)
		{
			Method = RequestMethod.Post;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId + "/units";
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "GameObjectId", objectId },
				{ "Count", count }
			};
		}

		/// <summary>
		/// Only BaseId, ObjectId and Count come from the object; the building id is passed
		/// separately because the path needs the producing building rather than the units' own Id.
		/// </summary>
		public ProduceUnitsRequest(ClientWorldObject units, long buildingId)
		{
			Method = RequestMethod.Post;
			Endpoint = "/bases/" + units.BaseId + "/buildings/" + buildingId + "/units";
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "GameObjectId", units.ObjectId },
				{ "Count", units.Count }
			};
		}
	}
}
