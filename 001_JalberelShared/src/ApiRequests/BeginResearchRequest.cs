/*
 * Builds a POST with no data to the research path formed from the research center id and the skill
 * id.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class BeginResearchRequest : ClientRequest
	{
		public BeginResearchRequest(long researchCenterId, int skillId)
		{
			Method = RequestMethod.Post;
			Endpoint = "/research/" + researchCenterId + "/skill/" + skillId;
		}
	}
}
