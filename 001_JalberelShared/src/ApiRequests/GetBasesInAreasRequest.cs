/*
 * Builds a GET that asks one world for the bases in a list of areas, passing the list under the
 * shared AreaInfo key; the dictionary holds a reference to the caller's list, not a copy.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class GetBasesInAreasRequest : ClientRequest
    {
        public GetBasesInAreasRequest(string worldId, List<AreaInfo> areaInfos)
        {
            Method = RequestMethod.Get;
            Endpoint = "/worlds/" + worldId + "/areas";
            Data = new Dictionary<string, object>
            {
                {
                    Globals.DataKeys.AreaInfo, areaInfos
                }
            };
        }
    }
}
