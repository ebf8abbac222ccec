/*
 * Builds a GET to the fixed path /endpoint/that/does/not/exist and sets no data and no flags.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

namespace Jalberel.Shared.ApiRequests
{
    public class DummyRequest : ClientRequest
    {
        public DummyRequest()
        {
            Method = RequestMethod.Get;
            Endpoint = "/endpoint/that/does/not/exist";
        }
    }
}
