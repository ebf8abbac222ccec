/*
 * Builds the GET to /session with RequiresSession set to false, sending identity, device, app and
 * network details as data.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using System.Collections.Generic;

namespace Jalberel.Shared.ApiRequests
{
	public class LoginUserRequest : ClientRequest
	{
		public LoginUserRequest(bool isDebug, string unique, string userHash, string deviceUnique, DeviceType type, string model, string os, string osVersion, string appVersion, string resolution, Platform platform, string ip)
		{
			Method = RequestMethod.Get;
			Endpoint = "/session";
			RequiresSession = false;
			// Platform and Ip use keys from Globals.DataKeys, while the other ten keys are inline
			// string literals.
			Data = new Dictionary<string, object>
			{
				{ "Debug", isDebug },
				{ "Unique", unique },
				{ "UserHash", userHash },
				{ "DeviceUnique", deviceUnique },
				{ "Type", type },
				{ "Model", model },
				{ "Os", os },
				{ "OsVersion", osVersion },
				{ "AppVersion", appVersion },
				{ "Resolution", resolution },
				{ Globals.DataKeys.Platform, platform },
				{ Globals.DataKeys.Ip, ip }
			};
		}
	}
}
