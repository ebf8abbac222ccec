/*
 * Builds a queued POST to a base's buildings collection carrying XMin, YMin and GameObjectId; the
 * two constructors differ only in where those values come from.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class ConstructBuildingRequest : ClientRequest
	{
		public ConstructBuildingRequest(int baseId, Point location, GameObjectId objectId)
		{
			Method = RequestMethod.Post;
			Endpoint = "/bases/" + baseId + "/buildings";
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "XMin", location.X },
				{ "YMin", location.Y },
				{ "GameObjectId", objectId }
			};
		}

		/// <summary>
		/// XMin and YMin come from the object's Bounds.Min corner, matching the Point the first
		/// constructor takes, and BaseId fills the path.
		/// </summary>
		public ConstructBuildingRequest(ClientWorldObject worldObject)
		{
			Method = RequestMethod.Post;
			Endpoint = "/bases/" + worldObject.BaseId + "/buildings";
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "XMin", worldObject.Bounds.Min.X },
				{ "YMin", worldObject.Bounds.Min.Y },
				{ "GameObjectId", worldObject.ObjectId }
			};
		}
	}
}
