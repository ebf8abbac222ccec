/*
 * Carries the server's answer to one request: HTTP 200 and "ok" by default, plus the payload,
 * world name, server time and time taken.
 */
using System.Net;

namespace Jalberel.Shared.Models.Dto {

    public class ClientResponse {
        public HttpStatusCode Code = HttpStatusCode.OK;
        public object DataObject;
        public string GameWorld;
        public string Message = "ok";
        public int RequestId;
        public double ServerTime;

        public long TimeTaken;

        public override string ToString() {
            return string.Format("Code: {0}, Message: {1}, RequestId: {2}, GameWorld: {3}, TimeTaken: {4}", Code, Message, RequestId, GameWorld, TimeTaken);
        }
    }
}
