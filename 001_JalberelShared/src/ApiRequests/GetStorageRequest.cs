/*
 * Builds a GET with no data for the storage subpath of one user.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class GetStorageRequest : ClientRequest
	{
		public GetStorageRequest(int userId)
		{
			Method = RequestMethod.Get;
			Endpoint = "/users/" + userId + "/storage";
		}
	}
}
