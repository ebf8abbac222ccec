/*
 * Builds a GET with no data for /version and, unlike the worlds and language reads, leaves
 * RequiresSession untouched.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetVersionRequest : ClientRequest
	{
		public GetVersionRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/version";
		}
	}
}
