/*
 * Builds a PATCH to the research path of one skill with AvailableFrom set to 1, on the path
 * BeginResearchRequest posts to.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class SpeedUpResearchRequest : ClientRequest
	{
		public SpeedUpResearchRequest(long researchCenterId, int skillId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/research/" + researchCenterId + "/skill/" + skillId;
			Data = new Dictionary<string, object>
			{
				{ "AvailableFrom", 1 }
			};
		}
	}
}
