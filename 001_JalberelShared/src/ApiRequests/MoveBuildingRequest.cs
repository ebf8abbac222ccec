/*
 * Builds a queued PATCH to one building that sends only the new XMin and YMin; unlike
 * ConstructBuildingRequest, no GameObjectId is sent.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class MoveBuildingRequest : ClientRequest
	{
		public MoveBuildingRequest(int baseId, long buildingId, Point newLocation)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "XMin", newLocation.X },
				{ "YMin", newLocation.Y }
			};
		}

		/// <summary>
		/// The destination is read from the object's Bounds.Min, so the object must already hold
		/// its new position when this is built.
		/// </summary>
		public MoveBuildingRequest(ClientWorldObject worldObject)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + worldObject.BaseId + "/buildings/" + worldObject.Id;
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "XMin", worldObject.Bounds.Min.X},
				{ "YMin", worldObject.Bounds.Min.Y}
			};
		}
	}
}
