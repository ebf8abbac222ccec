/*
 * Builds a POST to /alliances with Name, Text, RequiredLevel and Type, either from separate values
 * or copied from a ClientAlliance.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class CreateAllianceRequest : ClientRequest
	{
		public CreateAllianceRequest(string name, string text, int requiredLevel, AllianceType type)
		{
			Method = RequestMethod.Post;
			Endpoint = "/alliances";
			Data = new Dictionary<string, object>
			{
				{"Name", name},
				{"Text", text },
				{"RequiredLevel", requiredLevel },
				{"Type", type }
			};
		}

		/// <summary>
		/// Reads only those four properties; the alliance's Id is not used, unlike
		/// UpdateAllianceInfoRequest, which puts it in the path.
		/// </summary>
		public CreateAllianceRequest(ClientAlliance alliance)
		{
			Method = RequestMethod.Post;
			Endpoint = "/alliances";
			Data = new Dictionary<string, object>
			{
				{"Name", alliance.Name},
				{"Text", alliance.Text },
				{"RequiredLevel", alliance.RequiredLevel },
				{"Type", alliance.Type }
			};
		}
	}
}
