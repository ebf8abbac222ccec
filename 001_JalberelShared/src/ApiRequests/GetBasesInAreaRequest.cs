/*
 * Builds a GET to one world's bases that passes the X and Y of the location, the Radius and the
 * WithBuildings flag as data rather than in the path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class GetBasesInAreaRequest : ClientRequest
	{
		public GetBasesInAreaRequest(string worldId, Point location, int radius, bool withBuildings)
		{
			Method = RequestMethod.Get;
			Endpoint = "/worlds/" + worldId + "/bases";
			Data = new Dictionary<string, object>
			{
				{ "X", location.X },
				{ "Y", location.Y },
				{ "Radius", radius },
				{ "WithBuildings", withBuildings }
			};
		}
	}
}
