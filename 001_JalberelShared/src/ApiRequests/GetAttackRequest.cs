/*
 * Builds a GET with no data for one attack at /attacks/{attackId}.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetAttackRequest : ClientRequest
	{
		public GetAttackRequest(int attackId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/attacks/" + attackId;
		}
	}
}
