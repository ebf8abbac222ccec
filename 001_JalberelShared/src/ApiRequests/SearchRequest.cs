/*
 * Builds a GET to /search that carries the caller's search text under the SearchId key.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class SearchRequest : ClientRequest
	{
		public SearchRequest(string searchString)
		{
			Method = RequestMethod.Get;
			Endpoint = "/search";
			Data = new Dictionary<string, object>
			{
				{ "SearchId", searchString }
			};
		}
	}
}
