/*
 * Builds a POST to /bases carrying the X and Y of the new location and From, the id of the base
 * passed as fromBaseId.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class CreateBaseRequest : ClientRequest
	{
		public CreateBaseRequest(Point location, int fromBaseId)
		{
			Method = RequestMethod.Post;
			Endpoint = "/bases";
			Data = new Dictionary<string, object>
			{
				{ "X", location.X },
				{ "Y", location.Y },
				{ "From", fromBaseId }
			};
		}
	}
}
