/*
 * Checks two `ResponseParser` methods on JSON shaped like server replies, and `MessageHub`
 * subscription and unsubscription. Each test resets the engine loop. `Dispose` clears the hub
 * singleton so a later test builds its own.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Utility.Messaging.MessageTypes;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Jalberel.Tests.Client
{
    public sealed class ParserAndHubTests : System.IDisposable
    {
        public ParserAndHubTests()
        {
            // Clears frames and state left by an earlier test.
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            MessageHub.Instance = null;
            EngineLoop.Reset();
        }

        [Fact]
        public void GameWorlds_reads_the_ids_and_dev_flags()
        {
            // The second world has no `GameRound`, and the parser must still read it.
            var data = JArray.Parse(@"[{""Id"":""eu1"",""Name"":""Europe"",""IsDev"":true,""GameRound"":{""Id"":3,""Num"":1}},
                                       {""Id"":""eu2"",""Name"":""Europe 2"",""IsDev"":false}]");

            var worlds = ResponseParser.GameWorlds(data);

            Assert.Equal(new[] { "eu1", "eu2" }, worlds.Select(w => w.Id));
            Assert.Equal(new[] { true, false }, worlds.Select(w => w.IsDev));
        }

        [Fact]
        public void GetVersionInfo_reads_app_version_language_and_assets_ids()
        {
            var data = JObject.Parse(@"{""AppVersion"":{""Major"":1,""Minor"":4,""Build"":2},""ApiVersion"":{""Major"":1},
                                        ""LanguageVersions"":{""en"":12,""de"":9},""AssetsVersion"":5}");

            var info = ResponseParser.GetVersionInfo(data);

            // `AppVersion` is built from `Major`, `Minor` and `Build` joined by dots.
            Assert.Equal("1.4.2", info.AppVersion.ToString());
            Assert.Equal(12, info.LanguageVersions["en"]);
            Assert.Equal(5, info.AssetsVersion);
        }

        [Fact]
        public void Hub_delivers_to_subscribers_until_their_token_is_disposed()
        {
            // Clears any earlier hub so that the new component is the `Instance` used below.
            MessageHub.Instance = null;
            new GameObject("MessageHub").AddComponent<MessageHub>();
            var first = new List<TinyInboxMessage>();
            var second = new List<TinyInboxMessage>();
            TinyMessageSubscriptionToken token = MessageHub.Instance.Subscribe<TinyInboxMessage>(first.Add);
            MessageHub.Instance.Subscribe<TinyInboxMessage>(second.Add);

            var before = new TinyInboxMessage(this);
            MessageHub.Instance.Publish(before);
            // Disposing the token ends only the first subscription.
            token.Dispose();
            var after = new TinyInboxMessage(this);
            MessageHub.Instance.Publish(after);

            // `first` got only the message published before the dispose, while `second` got both.
            Assert.Equal(new[] { before }, first);
            Assert.Equal(new[] { before, after }, second);
        }
    }
}
