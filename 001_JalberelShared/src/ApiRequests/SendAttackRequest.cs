/*
 * Builds a queued POST to /attacks with the source base, attack type, target X and Y, and the list
 * of attacking units; both constructors produce the same five keys.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using System.Collections.Generic;
using System.Linq;

namespace Jalberel.Shared.ApiRequests
{
	public class SendAttackRequest : ClientRequest
	{
		/// <summary>
		/// attackType defaults to AttackType.Normal when the caller omits it.
		/// </summary>
		public SendAttackRequest(int fromBaseId, Point targetLocation, List<ClientRequestAttackItem> units, AttackType attackType = AttackType.Normal)
		{
			Method = RequestMethod.Post;
			Endpoint = "/attacks";
			Data = new Dictionary<string, object>
			{
				{ "From", fromBaseId },
				{ "Type", attackType },
				{ "TargetX", targetLocation.X },
				{ "TargetY", targetLocation.Y },
				{ "Units", units }
			};
			MustBeQueued = true;
		}

		/// <summary>
		/// Copies AttackingItems.Values into a new list, so Units holds the dictionary's values in
		/// enumeration order rather than the dictionary itself.
		/// </summary>
		public SendAttackRequest(ClientAttack attack)
		{
			Method = RequestMethod.Post;
			Endpoint = "/attacks";
			Data = new Dictionary<string, object>
			{
				{ "From", attack.SourceBase.Id },
				{ "Type", attack.AttackType },
				{ "TargetX", attack.TargetPoint.X },
				{ "TargetY", attack.TargetPoint.Y },
				{ "Units", attack.AttackingItems.Values.ToList() }
			};
			MustBeQueued = true;
		}
	}
}
