using System;
using System.Linq;
using Assets.Script.Game.Alliance;
using Assets.Script.Utility;
using Jalberel.Stubs.Server;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

namespace Jalberel.Tests.Social
{
    /// <summary>What the social tests share: the start, the scene objects their handlers read, clicks, and the other player.</summary>
    internal static class Social
    {
        /// <summary>The other player of GameData.json ("Raider"); the started player is the next user.</summary>
        public const int RaiderId = 1;

        /// <summary>Starts the game, with an embassy when the alliance editor is used.</summary>
        public static void Start(bool withEmbassy = false)
        {
            Assert.True(StartedGame.Start(withEmbassy ? EmbassyGameData() : null));
        }

        /// <summary>The scene object at the path, active or not ("~/" for the UI root).</summary>
        public static GameObject Find(string path)
        {
            if (!path.StartsWith("~/")) return MainScene.Find(path);
            return MainScene.Find("~").transform.Find(path.Substring(2))?.gameObject;
        }

        /// <summary>The game data with a level 1 embassy in the starting base (the alliance editor asks for one).</summary>
        private static string EmbassyGameData()
        {
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            ((JArray)data["StartingUser"]["WorldObjects"]).Add(new JObject { ["ObjectId"] = 31, ["Level"] = 1, ["X"] = 12, ["Y"] = 16 });
            return data.ToString();
        }

        /// <summary>The player's tap on a button of the scene: NGUI makes it the selected object and runs its onClick.</summary>
        public static void Press(string path)
        {
            var button = Find(path);
            UICamera.selectedObject = button;
            button.GetComponent<UIButton>().OnClick();
        }

        /// <summary>The player's click on a button: what UICamera.selectedObject is while its callback runs.</summary>
        public static GameObject Clicked(string name, object value = null)
        {
            var button = new GameObject(name);
            if (value != null) button.AddComponent<DataContainer>().SetValue(value);
            UICamera.selectedObject = button;
            return button;
        }

        public static void RunUntil(Func<bool> condition)
        {
            Assert.True(StartedGame.RunUntil(condition, 300), "not reached; server log: " + string.Join(", ", Log.TakeLast(5)));
        }

        public static System.Collections.Generic.IReadOnlyList<string> Log
        {
            get { return GameServer.Current.Log; }
        }

        public static ServerState State
        {
            get { return GameServer.Current.State; }
        }

        /// <summary>Sends a request to the server as the other player (his own session), through the server's handlers.</summary>
        public static JObject AsRaider(string method, string endpoint, object data = null, int userId = RaiderId)
        {
            State.Sessions["player" + userId] = new SessionRecord { Hash = "player" + userId, UserId = userId, WorldId = "world1" };
            var request = new JObject { ["Method"] = method, ["Endpoint"] = endpoint, ["SessionHash"] = "player" + userId, ["Data"] = data == null ? new JObject() : JObject.FromObject(data) };
            var reply = JObject.Parse(GameServer.Current.Answer(request.ToString()));
            Assert.Equal(200, (int)reply["Code"]);
            return reply;
        }

        /// <summary>
        /// Founds an alliance through the client's editor: the alliance slider's no-alliance tab, its create button, name, type
        /// toggle, lowest level step, the editor's create button.
        /// </summary>
        public static int CreateAlliance(string name, int typeToggle = 0)
        {
            Press("~/Alliance/allianceSlider/slider/arrow");
            Assert.True(Find("~/Alliance/allianceSlider/slider/tabs/noAlliance").activeSelf);
            Press("~/Alliance/allianceSlider/slider/tabs/noAlliance/create");
            Find("~/Alliance/allianceEditor/grid/line1/value1").GetComponent<UIInput>().value = name;
            Find("~/Alliance/allianceEditor/grid/line4/value2").GetComponent<UIInput>().value = "We hold the line";
            Find("~/Alliance/allianceEditor/grid/line2/open").GetComponent<UIToggle>().value = typeToggle == 0;
            Find("~/Alliance/allianceEditor/grid/line2/byrequest").GetComponent<UIToggle>().value = typeToggle == 1;
            Find("~/Alliance/allianceEditor/grid/line2/closed").GetComponent<UIToggle>().value = typeToggle == 2;
            Press("~/Alliance/allianceEditor/grid/line3/value0");
            Press("~/Alliance/allianceEditor/create");
            RunUntil(() => UserObject.MyUser.AllianceId != 0);
            return UserObject.MyUser.AllianceId;
        }
    }
}
