/*
 * Builds a PATCH to one alliance that resends Name, Text, RequiredLevel and Type together, from
 * explicit values or from a ClientAlliance.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class UpdateAllianceInfoRequest : ClientRequest
	{
		public UpdateAllianceInfoRequest(int allianceId, string newName, string newText, int newRequiredLevel, AllianceType newAllianceType)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/alliances/" + allianceId;
			Data = new Dictionary<string, object>
			{
				{ "Name", newName },
				{ "Text", newText },
				{ "RequiredLevel", newRequiredLevel },
				{ "Type", newAllianceType }
			};
		}
		/// <summary>
		/// Unlike CreateAllianceRequest, this reads the alliance's Id for the path, so the alliance
		/// must already carry its id.
		/// </summary>
		public UpdateAllianceInfoRequest(ClientAlliance alliance)
		{
			Method = RequestMethod.Patch;
			Endpoint = "/alliances/" + alliance.Id;
			Data = new Dictionary<string, object>
			{
				{ "Name", alliance.Name },
				{ "Text", alliance.Text },
				{ "RequiredLevel", alliance.RequiredLevel },
				{ "Type", alliance.Type }
			};
		}
	}
}
