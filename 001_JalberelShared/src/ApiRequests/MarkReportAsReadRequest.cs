/*
 * Builds a PATCH to one report whose only data is IsRead set to true.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class MarkReportAsReadRequest : ClientRequest
	{
		public MarkReportAsReadRequest(int reportId)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/reports/" + reportId;
			Data = new Dictionary<string, object>
			{
				{ "IsRead", true }
			};
		}
	}
}
