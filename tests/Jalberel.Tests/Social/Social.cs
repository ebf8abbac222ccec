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
    /// <summary>What the social tests share: the scene objects their handlers read, clicks, and the other player.</summary>
    internal static class Social
    {
        /// <summary>The other player of GameData.json ("Raider"); the started player is the next user.</summary>
        public const int RaiderId = 1;

        /// <summary>
        /// Objects and inspector values the alliance, chat and profile handlers read that the host's scene
        /// (stubs/UnityPlayer/SceneSpec.cs) does not build yet; added only where missing (reported as scene gaps).
        /// </summary>
        private const string Slider = "~/Alliance/allianceSlider/slider", Row = Slider + "/tabs/members/Draggable/items/allianceMemberItem",
            Sample = "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample", Recommended = "~/Alliance/allianceRecommended/list/bgRecommended";

        private static readonly string[] SceneGaps =
        {
            Slider + ": TweenPosition", Slider + "/arrow: TweenRotation", "AllianceObject: UIPanel",
            Row + "/lvl: TextMeshPro", Row + "/name: TextMeshPro", Row + "/leader", Row + "/info",
            "~/Alliance/allianceEditor/grid/line1/value1: BoxCollider", "~/Alliance/allianceProfile/join/label: TextMeshPro",
            Sample + "/td1/name: TextMeshPro", Sample + "/td1/levelText: TextMeshPro", Sample + "/td1/leader", Sample + "/td1/minimenu",
            Sample + "/kickMember", Sample + "/td3/points: TextMeshPro", Recommended + "/Label: TextMeshPro",
            Recommended + "/draggablePanel/recommendedItem/name: TextMeshPro", Recommended + "/draggablePanel/recommendedItem/Type/type: TextMeshPro",
            Recommended + "/draggablePanel/recommendedItem/MembersLabel: TextMeshPro", Recommended + "/draggablePanel/recommendedItem/PowerLabel: TextMeshPro",
            Recommended + "/draggablePanel/recommendedItem/Members/members: TextMeshPro", Recommended + "/draggablePanel/recommendedItem/Power/power: TextMeshPro",
            Recommended + "/draggablePanel/recommendedItem/desc: TextMeshPro", Recommended + "/draggablePanel/recommendedItem/minimenu",
            "~/Player: Visibility", "~/Player/inviteBtn: UIButton", "~/Player/inviteBtn/active", "~/Player/inviteBtn/deactive",
            "tmpBaseInfoPopupCanvas/LayoutRoot/ViewManager2: ViewManager2",
            "~/AttackSummary/attacker/attLevelIcon: UISprite", "~/AttackSummary/defender/defLevelIcon: UISprite",
        };

        private static readonly string[] ChatRowGaps = { "info", "name: TextMeshPro", "msg: TextMeshPro", "time: TextMeshPro", "medalion/lvl: TextMeshPro" };

        /// <summary>Starts the game (with an embassy when the alliance editor is used) and fills the scene gaps.</summary>
        public static void Start(bool withEmbassy = false)
        {
            Assert.True(StartedGame.Start(withEmbassy ? EmbassyGameData() : null));
            foreach (var line in SceneGaps) Ensure(line);
            foreach (var chat in new[] { "globalChat", "allianceChat" })
            {
                // Chat.Start cloned its rows from the template already: the rows get what the template lacks.
                var grid = Find(Slider + "/tabs/chat/" + chat).transform;
                foreach (Transform row in grid) foreach (var line in ChatRowGaps) Ensure(line, row.gameObject);
                // The template holder is no row: inactive, the grid leaves it out (its Sort reads row names as numbers).
                grid.Find("items").gameObject.SetActive(false);
            }

            // The member row template is inactive: InitializeMembers clears only the active rows.
            Find(Row).SetActive(false);

            // A TextMeshPro comes with its MeshRenderer (Visibility switches it): the scene's lack one.
            foreach (var text in MainScene.Find("~").GetComponentsInChildren<TMPro.TextMeshPro>(true))
            {
                if (text.GetComponent<MeshRenderer>() == null) text.gameObject.AddComponent<MeshRenderer>();
            }

            var popups = Find("tmpBaseInfoPopupCanvas/LayoutRoot/ViewManager2").GetComponent<ViewManager2>();
            if (popups.BaseInfoPopup == null) popups.BaseInfoPopup = ViewManager.Instance.BaseInfoPopup;

            // The editor's minimum level slider: six steps labelled 0..50, and the inputs' labels.
            var slider = Find("~/Alliance/allianceEditor/grid/line3/minLevelSlider").GetComponent<UISlider>();
            if (slider.numberOfSteps == 0) slider.numberOfSteps = 6;
            for (int i = 0; i < 6; i++) Ensure("~/Alliance/allianceEditor/grid/line3/value" + i + ": TextMeshPro").GetComponent<TMPro.TextMeshPro>().text = (i * 10).ToString();
            foreach (var input in new[] { "line1/value1", "line4/value2" })
            {
                var field = Find("~/Alliance/allianceEditor/grid/" + input).GetComponent<UIInput>();
                if (field.label == null) field.label = Ensure("~/Alliance/allianceEditor/grid/" + input + "/label: UILabel").GetComponent<UILabel>();
            }
        }

        /// <summary>The scene object at the path, active or not ("~/" for the UI root).</summary>
        public static GameObject Find(string path)
        {
            if (!path.StartsWith("~/")) return MainScene.Find(path);
            return MainScene.Find("~").transform.Find(path.Substring(2))?.gameObject;
        }

        /// <summary>The object at the path (made, with its components, where missing).</summary>
        public static GameObject Ensure(string line, GameObject root = null)
        {
            var parts = line.Split(':');
            var segments = parts[0].Trim().Split('/');
            GameObject go = root ?? (segments[0] == "~" ? Find("~") : Find(segments[0]) ?? new GameObject(segments[0]));
            foreach (var name in segments.Skip(root == null ? 1 : 0))
            {
                var child = go.transform.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(go.transform, false);
                }

                go = child.gameObject;
            }

            foreach (var type in parts.Skip(1).SelectMany(p => p.Split(',')).Select(t => t.Trim()).Where(t => t.Length > 0))
            {
                var componentType = new[] { typeof(Init).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes()).First(t => t.Name == type && typeof(Component).IsAssignableFrom(t));
                if (go.GetComponent(componentType) == null) go.AddComponent(componentType);
                if (type == "TextMeshPro" && go.GetComponent<MeshRenderer>() == null) go.AddComponent<MeshRenderer>();
            }

            return go;
        }

        /// <summary>The game data with a level 1 embassy in the starting base (the alliance editor asks for one).</summary>
        private static string EmbassyGameData()
        {
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            var embassy = (JObject)data["Assets"]["Buildings"]["34"].DeepClone();
            embassy["Id"] = 31;
            data["Assets"]["Buildings"]["31"] = embassy;
            ((JArray)data["StartingUser"]["WorldObjects"]).Add(new JObject { ["ObjectId"] = 31, ["Level"] = 1, ["X"] = 12, ["Y"] = 16 });
            return data.ToString();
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

        /// <summary>Founds an alliance through the client's editor: create button, name, type toggle, lowest level step.</summary>
        public static int CreateAlliance(string name, int typeToggle = 0)
        {
            var alliance = AllianceObject.Instance;
            alliance.InitializeCreate();
            Find("~/Alliance/allianceEditor/grid/line1/value1").GetComponent<UIInput>().value = name;
            Find("~/Alliance/allianceEditor/grid/line4/value2").GetComponent<UIInput>().value = "We hold the line";
            Find("~/Alliance/allianceEditor/grid/line2/open").GetComponent<UIToggle>().value = typeToggle == 0;
            Find("~/Alliance/allianceEditor/grid/line2/byrequest").GetComponent<UIToggle>().value = typeToggle == 1;
            Find("~/Alliance/allianceEditor/grid/line2/closed").GetComponent<UIToggle>().value = typeToggle == 2;
            UICamera.selectedObject = Find("~/Alliance/allianceEditor/grid/line3/value0");
            alliance.SetMiniLeveler();
            Clicked("create");
            alliance.createedit();
            RunUntil(() => UserObject.MyUser.AllianceId != 0);
            return UserObject.MyUser.AllianceId;
        }
    }
}
