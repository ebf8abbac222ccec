/*
 * Builds a GET for /languages/{language} with RequiresSession set to false, placing the language
 * string directly in the path.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetLanguageRequest : ClientRequest
	{
		public GetLanguageRequest(string language)
		{
			Method = RequestMethod.Get;
			Endpoint = "/languages/" + language;
			RequiresSession = false;
		}
	}
}
