using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Stubs.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Jalberel.Tests.Startup
{
    public class StartTests
    {
        [Fact]
        public void Start_reaches_the_own_base()
        {
            Assert.True(StartedGame.Start());

            Assert.Empty(EngineLoop.LoggedExceptions);
            Assert.Equal("world1", Server.Instance.CurrentWorld);
            var ownBase = World.Instance.CurrentBase;
            Assert.Equal(UserObject.MyUser.Id, ownBase.UserId);
            Assert.Contains(ownBase.Buildings(), b => b.ObjectId == GameObjectId.CommandCenter);
            Assert.Equal(GameServer.Current.State.Users[UserObject.MyUser.Id].Gold, UserObject.MyUser.Gold);
        }

        [Fact]
        public void A_server_on_another_minor_version_stops_the_start()
        {
            Assert.False(StartedGame.Start(server => server.State.GameData["Version"]["AppVersion"]["Minor"] = 1));

            Assert.Equal("update", SceneManager.GetActiveScene().name);
            Assert.Null(World.Instance.CurrentBase);
        }
    }
}
