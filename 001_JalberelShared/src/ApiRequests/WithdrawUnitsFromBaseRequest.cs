/*
 * Declares a ClientRequest subtype with no members of its own, so it only has what the base type
 * provides.
 */
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class WithdrawUnitsFromBaseRequest : ClientRequest
	{
	}
}
