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
            // The client's gold must match the gold in the server's record for the same user.
            Assert.Equal(GameServer.Current.State.Users[UserObject.MyUser.Id].Gold, UserObject.MyUser.Gold);
        }

        [Fact]
        public void A_player_with_two_bases_starts_in_the_first_after_the_storage_reply()
        {
            int home = 0;
            Assert.True(StartedGame.Start(server =>
            {
                var user = server.State.CreatePlayer(SystemInfo.deviceUniqueIdentifier, server.NowSeconds);
                // The home base is read here because the callback runs before the start, and the
                // outpost is appended after it as the second base.
                home = user.BaseIds[0];
                var outpost = new BaseRecord { Id = 900, BaseType = 1, Name = "Outpost", UserId = user.Id, UserName = user.Name, Bounds = BoundsRecord.At(300, 300, 24, 24), WorldBaseSize = 24 };
                server.State.Bases[outpost.Id] = outpost;
                user.BaseIds.Add(outpost.Id);
            }));

            // The storage reply is logged before the current base is checked.
            Assert.Contains("GET /users/" + UserObject.MyUser.Id + "/storage -> 200", GameServer.Current.Log);
            Assert.Equal(2, UserObject.MyUser.Bases.Count);
            Assert.Equal(home, World.Instance.CurrentBase.Id);
        }

        [Fact]
        public void A_server_on_another_minor_version_stops_the_start()
        {
            // Start returns false once the server's minor app version is set to 1.
            Assert.False(StartedGame.Start(server => server.State.GameData["Version"]["AppVersion"]["Minor"] = 1));

            Assert.Equal("update", SceneManager.GetActiveScene().name);
            Assert.Null(World.Instance.CurrentBase);
        }
    }
}
