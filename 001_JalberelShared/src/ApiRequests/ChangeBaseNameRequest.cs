/*
 * Builds a PATCH to /bases/{id} whose only data is the new Name, so no other base fields are sent.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class ChangeBaseNameRequest : ClientRequest
	{
		public ChangeBaseNameRequest(int id, string name)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/bases/" + id;
			Data = new Dictionary<string, object>
			{
				{ "Name", name }
			};
		}
	}
}
