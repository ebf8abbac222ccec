/*
 * Checks the shared request classes. Make builds each request type from the name of its class,
 * with base id 3. One theory checks each request's HTTP method, endpoint, queue flag and type
 * name, and the facts check the keys written into Data. The last tests cover SetResourceId, which
 * replaces a temporary building id in the endpoint only when it matches exactly.
 */
using System.Collections.Generic;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using Xunit;

namespace Jalberel.Tests.Shared
{
    public class ApiRequestTests
    {
        private static ClientRequest Make(string kind)
        {
            // Cases are keyed by nameof so the InlineData strings match the class names; any other
            // name, including LoginUserRequest's, falls to the default login request.
            switch (kind)
            {
                case nameof(ConstructBuildingRequest):
                    return new ConstructBuildingRequest(3, new Point(5, 8), GameObjectId.Barrack);
                case nameof(MoveBuildingRequest):
                    return new MoveBuildingRequest(3, 17, new Point(1, 2));
                case nameof(GetBaseRequest):
                    return new GetBaseRequest(3);
                case nameof(RemoveObstacleRequest):
                    return new RemoveObstacleRequest(3, 9);
                case nameof(SendAttackRequest):
                    return new SendAttackRequest(3, new Point(40, -6), new List<ClientRequestAttackItem>(), AttackType.Normal);
                default:
                    return new LoginUserRequest(false, "u", "h", "d", default, "m", "os", "1", "2", "hd", default, "ip");
            }
        }

        [Theory]
        [InlineData(nameof(ConstructBuildingRequest), RequestMethod.Post, "/bases/3/buildings", true)]
        [InlineData(nameof(MoveBuildingRequest), RequestMethod.Patch, "/bases/3/buildings/17", true)]
        [InlineData(nameof(GetBaseRequest), RequestMethod.Get, "/bases/3", false)]
        [InlineData(nameof(RemoveObstacleRequest), RequestMethod.Delete, "/bases/3/obstacles/9", false)]
        [InlineData(nameof(SendAttackRequest), RequestMethod.Post, "/attacks", true)]
        [InlineData(nameof(LoginUserRequest), RequestMethod.Get, "/session", false)]
        public void RequestHasMethodEndpointAndType(string kind, RequestMethod method, string endpoint, bool queued)
        {
            var request = Make(kind);

            Assert.Equal(method, request.Method);
            Assert.Equal(endpoint, request.Endpoint);
            // Only construct, move and attack are expected to be queued; the get, delete and login
            // requests are not.
            Assert.Equal(queued, request.MustBeQueued);
            // RequestType is expected to equal the class name, e.g. "GetBaseRequest".
            Assert.Equal(kind, request.RequestType);
        }

        [Fact]
        public void ConstructSendsCornerAndObject()
        {
            var data = Make(nameof(ConstructBuildingRequest)).Data;

            // The corner Point(5, 8) is split into XMin 5 and YMin 8.
            Assert.Equal(5, (int)data[Globals.DataKeys.XMin]);
            Assert.Equal(8, (int)data[Globals.DataKeys.YMin]);
            Assert.Equal(GameObjectId.Barrack, (GameObjectId)data[Globals.DataKeys.GameObjectId]);
        }

        [Fact]
        public void AttackSendsSourceAndTarget()
        {
            var data = Make(nameof(SendAttackRequest)).Data;

            // The base id 3 becomes From, and the target Point(40, -6) is sent as TargetX and
            // TargetY with its negative sign kept.
            Assert.Equal(3, (int)data[Globals.DataKeys.From]);
            Assert.Equal(40, (int)data[Globals.DataKeys.TargetX]);
            Assert.Equal(-6, (int)data[Globals.DataKeys.TargetY]);
        }

        [Fact]
        public void LoginNeedsNoSession()
        {
            var request = Make(nameof(LoginUserRequest));

            // Login is the only request here checked to need no session; Ip comes from its last
            // constructor argument.
            Assert.False(request.RequiresSession);
            Assert.Equal("ip", (string)request.Data[Globals.DataKeys.Ip]);
        }

        [Theory]
        [InlineData(-5, -5, true, "/bases/3/buildings/42")]
        [InlineData(9, 9, true, "/bases/3/buildings/9")]
        [InlineData(-5, -6, false, "/bases/3/buildings/-5")]
        [InlineData(-51, -5, false, "/bases/3/buildings/-51")]
        public void SetResourceIdSwapsTemporaryId(long buildingId, int oldId, bool result, string endpoint)
        {
            var request = new UpgradeBuildingRequest(3, buildingId, 2);

            // Id -5 with old id -5 matches and becomes 42; 9 with 9 also matches; -5 with -6 does
            // not. -51 with -5 leaves "/buildings/-51" unchanged, so a matching prefix of the text
            // is not enough.
            Assert.Equal(result, request.SetResourceId(oldId, 42));
            Assert.Equal(endpoint, request.Endpoint);
        }

        [Fact]
        public void SetResourceIdWithoutEndpointFails()
        {
            // A bare ClientRequest has no endpoint to rewrite, so the swap reports false.
            Assert.False(new ClientRequest().SetResourceId(-5, 42));
        }
    }
}
