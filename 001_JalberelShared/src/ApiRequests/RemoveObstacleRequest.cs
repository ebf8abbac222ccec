/*
 * Builds a DELETE with no data for one obstacle of a base, not flagged MustBeQueued.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
	public class RemoveObstacleRequest : ClientRequest
	{
		public RemoveObstacleRequest(int baseId, long obstacleId)
		{
			Method = RequestMethod.Delete;
			Endpoint = "/bases/" + baseId + "/obstacles/" + obstacleId;
		}
	}
}
