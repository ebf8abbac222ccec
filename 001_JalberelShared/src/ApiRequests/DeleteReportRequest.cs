/*
 * Builds a DELETE with no data to /reports/{reportId}, the path MarkReportAsReadRequest patches.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class DeleteReportRequest : ClientRequest
	{
		public DeleteReportRequest(int reportId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/reports/" + reportId;
		}
	}
}
