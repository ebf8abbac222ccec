/*
 * Builds a GET with no data and no path parameters for /reports.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetReportsRequest : ClientRequest
	{
		public GetReportsRequest()
		{
			Method = RequestMethod.Get;
			Endpoint = "/reports";
		}
	}
}
