/*
 * Builds a queued GET to a building's sell subpath that carries the float Amount as data, for
 * example 12.5.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class SellOilRequest : ClientRequest
	{
		public SellOilRequest(int baseId, long buildingId, float amount)
		{
			Method = RequestMethod.Get;
			Endpoint = "/bases/" + baseId + "/buildings/" + buildingId + "/sell";
			MustBeQueued = true;
			Data = new Dictionary<string, object>
			{
				{ "Amount", amount }
			};
		}
	}
}
