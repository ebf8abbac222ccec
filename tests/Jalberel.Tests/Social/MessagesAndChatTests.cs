/*
 * Drives the started client against the in-process game server. Each test seeds the server's state
 * or acts as the other player, makes the client fetch or receive a pushed event, and runs frames
 * until the client's lists change. It then checks the server log, the server state and the text
 * labels in the scene. The static helpers of Social supply the start, the 300-frame waits, the
 * scene lookups and the raider's requests.
 */
using System;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Stubs.Server;
using MarkUX.Views;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Jalberel.Tests.Social.Social;

namespace Jalberel.Tests.Social
{
    public class MessagesAndChatTests
    {
        /// <summary>
        /// Builds a report as the server stores it: the attacking user gains 1234 oil and the
        /// defending user loses 1234. Users is keyed by the id as text, departure is 60 before
        /// arrival, and Id and AttackId are the same number.
        /// </summary>
        private static JObject Report(int id, int attackerId, string attackerName, int defenderId, long arrival)
        {
            JObject User(int userId, string name, int loot) => new JObject
            {
                ["Id"] = userId, ["Name"] = name, ["Xp"] = 30, ["AllianceId"] = 0, ["XpGained"] = 7,
                ["Loot"] = new JArray(new JObject { ["Currency"] = (int)Currency.Oil, ["Amount"] = loot })
            };
            return new JObject
            {
                ["Id"] = id, ["AttackId"] = id, ["AttackType"] = 0, ["TargetBaseId"] = 2, ["TargetBaseOwnerUserId"] = defenderId,
                ["AttackDepartureTime"] = arrival - 60, ["AttackArrivalTime"] = arrival,
                ["AttackContext"] = new JObject
                {
                    ["Users"] = new JObject { [attackerId.ToString()] = User(attackerId, attackerName, 1234), [defenderId.ToString()] = User(defenderId, "Commander", -1234) },
                    ["Alliances"] = new JArray(),
                    ["SourceBase"] = new JObject { ["Id"] = 1, ["UserId"] = attackerId, ["Name"] = "Raider Camp" },
                    ["TargetBase"] = new JObject { ["Id"] = 2, ["UserId"] = defenderId, ["Name"] = "Home" },
                    ["AttackingUnits"] = new JArray(), ["DefendingUnits"] = new JArray(), ["DefendingBuildings"] = new JArray()
                }
            };
        }

        [Fact]
        public void Reports_AreFetchedNewestFirst_PushedOnes_Added_AndOneOpensInTheSummary()
        {
            Start();
            var me = UserObject.MyUser.Id;
            // Report 51 arrives later than report 50, and the client lists 51 first, so the later
            // report goes to the front.
            State.Users[me].Reports.Add(Report(50, RaiderId, "Raider", me, 1000));
            State.Users[me].Reports.Add(Report(51, RaiderId, "Raider", me, 2000));

            Messages.Instance.GetReports();
            // GetReports answers on a later frame, so the count is polled rather than checked at
            // once.
            RunUntil(() => Messages.Instance.Reports.Count == 2);
            Assert.Contains("GET /reports -> 200", Log);
            Assert.Equal(new[] { 51, 50 }, Messages.Instance.Reports.Select(r => r.Id));

            // A report pushed by the server lands at index 0, ahead of the fetched ones.
            GameServer.PushEvent(me, "POST", "/reports", Report(52, RaiderId, "Raider", me, 3000));
            RunUntil(() => Messages.Instance.Reports.Count == 3);
            Assert.Equal(52, Messages.Instance.Reports[0].Id);

            Messages.Instance.OpenAttackReportScreen(Messages.Instance.Reports[0]);
            Assert.Equal("Raider", Find("~/AttackSummary/attacker/player").GetComponent<TextMeshPro>().text);
            Assert.Equal("Raider Camp", Find("~/AttackSummary/attacker/base").GetComponent<TextMeshPro>().text);
            // The loot of 1234 is shown with a thousands separator.
            Assert.Equal("1,234", Find("~/AttackSummary/attacker/oilIcon/text").GetComponent<TextMeshPro>().text);
        }

        /// <summary>The messages view as the player opens it (no tab named), once its in-transition has ended.</summary>
        private static MessagesView OpenMessagesView()
        {
            Press("~/MenuPanel/messages");
            StartedGame.RunFrames(15);
            return ViewManager.Instance.Messages;
        }

        [Fact]
        public void TheMessagesView_OpenedWithNoTab_ShowsTheInboxDrawnFromTheFetchedMessages()
        {
            Start();
            // The default game data gives the player one message, the welcome one; the view opens
            // only after it has arrived, so its rows are drawn from it.
            RunUntil(() => Messages.Instance.Inbox.Count == 1);

            var view = OpenMessagesView();
            Assert.True(view.InboxView);
            var row = Assert.Single(view.InboxItems);
            Assert.Equal("Welcome to Jalberel, commander!", row.Message.Content);
            Assert.True(row.IsNotRead);
            // The pooled rows: the message in the first, flagged new; the others hidden.
            Assert.Equal("Welcome to Jalberel, commander!", Find("Messages/0/inboxTemplate/message").GetComponent<TextMeshPro>().text);
            Assert.True(Find("Messages/0/inboxTemplate/new").activeSelf);
            Assert.False(Find("Messages").transform.Find("1").gameObject.activeSelf);
        }

        [Fact]
        public void Messages_AreFetched_AndOneReadIsMarkedOnBothSides()
        {
            Start();
            var me = State.Users[UserObject.MyUser.Id];
            // NextMessageId keeps the new id apart from the welcome message's, and the test then
            // expects this message at Inbox[0], ahead of the welcome one.
            var id = State.NextMessageId();
            me.Messages.Add(new JObject { ["Id"] = id, ["Type"] = 1, ["Content"] = "Supplies arrived", ["ToUserId"] = me.Id, ["SentTime"] = 4102444800, ["IsRead"] = false });

            Messages.Instance.GetMessages();
            RunUntil(() => Messages.Instance.Inbox.Any(m => m.Id == id));
            Assert.Equal("Supplies arrived", Messages.Instance.Inbox[0].Content);
            Assert.Single(Messages.Instance.Inbox, m => m.Content == "Welcome to Jalberel, commander!");

            // Read from its row in the messages view.
            var view = OpenMessagesView();
            Assert.Equal(id, view.InboxItems[0].Message.Id);
            // Row "1" of InboxList is the one for InboxItems[0]. Tapping it makes the client send
            // GET /messages/{id}, and the server marks that message read.
            MarkupTaps.TapRow(view, "InboxList", "1");
            RunUntil(() => !view.InboxItems[0].IsNotRead);
            Assert.Contains("GET /messages/" + id + " -> 200", Log);
            Assert.True((bool)me.Messages.OfType<JObject>().Single(m => (int)m["Id"] == id)["IsRead"]);
            // Only the tapped message changes: the welcome message stays unread both in the view
            // and in the client's inbox.
            Assert.True(view.InboxItems[1].IsNotRead);
            Assert.False(Messages.Instance.Inbox[1].IsRead);
        }

        [Fact]
        public void AnAttackArrivingByTheServersClock_EndsInAReport_ThatTheDefenceLogListsAndOpens()
        {
            // The raider has three soldiers at home.
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            // Three units of object 80 are added to the other player's base, so the raider has
            // troops to send; two of them go out below.
            for (int i = 0; i < 3; i++) ((JArray)data["OtherPlayers"][0]["WorldObjects"]).Add(new JObject { ["ObjectId"] = 80, ["Level"] = 1, ["X"] = 0, ["Y"] = 0 });
            Assert.True(StartedGame.Start(data.ToString()));
            var me = UserObject.MyUser.Id;
            var home = State.Bases[World.Instance.CurrentBase.Id];
            var camp = State.Bases.Values.Single(b => b.Name == "Raider Camp");
            // The attack is aimed at the lowest corner of the home base's bounds.
            var sent = new { From = camp.Id, Type = 0, TargetX = home.Bounds.Min.X, TargetY = home.Bounds.Min.Y, Units = new[] { new { GameObjectId = 80, Count = 2 } } };
            // The server's reply carries the new attack's id in DataObject.
            var attackId = (int)AsRaider("POST", "/attacks", sent)["DataObject"];

            // An hour on, the attack has arrived by the server's clock.
            GameServer.Current.Clock = () => DateTimeOffset.UtcNow.AddHours(1);
            // With the server's clock an hour ahead, the attack counts as arrived, and a report
            // for it reaches the client.
            RunUntil(() => Messages.Instance.Reports.Any(r => r.AttackId == attackId));
            // Resolving the attack removes it from the server and gives the raider a report of his
            // own.
            Assert.Empty(State.Attacks);
            Assert.Single(State.Users[RaiderId].Reports);
            var reportId = Messages.Instance.Reports[0].Id;
            // GetMsgIdForReport gives -1 until the client has linked the report to a message, so
            // the test waits for that link before opening the view.
            RunUntil(() => Messages.Instance.GetMsgIdForReport(reportId) != -1);

            var view = OpenMessagesView();
            MarkupTaps.TapButton(view, "AttackButton");
            // The player only defended, so the attack tab lists nothing, and the defence tab lists
            // the one report, flagged new.
            Assert.Empty(view.ReportItems);
            MarkupTaps.TapButton(view, "DefenceButton");
            Assert.True(view.ReportView);
            var row = Assert.Single(view.ReportItems);
            Assert.Equal("Raider", row.AttackerName);
            Assert.True(row.IsNewEnabled);

            // Engine exceptions are counted before the tap, so one raised while the summary is
            // drawn fails the equality check.
            int exceptions = EngineLoop.LoggedExceptions.Count;
            MarkupTaps.TapRow(view, "ReportList", "1");
            StartedGame.RunFrames(15);
            Assert.Equal(exceptions, EngineLoop.LoggedExceptions.Count);
            Assert.Equal("Raider", Find("~/AttackSummary/attacker/player").GetComponent<TextMeshPro>().text);
            Assert.Equal("Home", Find("~/AttackSummary/defender/base").GetComponent<TextMeshPro>().text);
            // The summary's sent troops are keyed by object id, and 2 is the count sent in the
            // attack.
            Assert.Equal("2", Find("~/AttackSummary/attacker/draggableTroops/sent/80/count").GetComponent<TextMeshPro>().text);
            // The server holds exactly one report for the player, with the player as the target
            // base's owner.
            Assert.Equal(me, State.Users[me].Reports.OfType<JObject>().Select(r => (int)r["TargetBaseOwnerUserId"]).Single());
        }

        [Fact]
        public void GlobalChat_IsFetched_ALineSent_AndAPushedLineShown()
        {
            Start();
            // A global line from the raider is already on the server, so opening the chat has
            // something to fetch.
            State.Chat.Add(new JObject { ["Id"] = 900, ["UserId"] = RaiderId, ["UserName"] = "Raider", ["UserXp"] = 30, ["Text"] = "Anyone there?", ["Time"] = 1 });
            AllianceObject().OpenSlider();
            AllianceObject().OpenChat();
            // ChatMessages[0] holds the global chat and ChatMessages[1] the alliance chat; in
            // each, index 0 is the newest line, as is row 0 on screen.
            RunUntil(() => Chat.ChatMessages[0].Count == 1);
            Assert.Equal("Raider", Row("globalChat", 0, "name"));
            Assert.Equal("Anyone there?", Row("globalChat", 0, "msg"));

            // The line is padded with spaces and reaches the server trimmed to "Here!".
            Find("~/Alliance/allianceSlider/slider/tabs/chat/InputField/input").GetComponent<UIInput>().value = "  Here!  ";
            Chat.Instance.Submit();
            RunUntil(() => Chat.ChatMessages[0].Count == 2);
            Assert.Equal("Here!", (string)State.Chat.Last["Text"]);
            Assert.Equal("Here!", Chat.ChatMessages[0][0].Text);
            // A global line carries no alliance id.
            Assert.Null(Chat.ChatMessages[0][0].AllianceId);
            Assert.Equal("Here!", Row("globalChat", 0, "msg"));

            // A line pushed by the server goes to the top of the global chat.
            GameServer.PushEvent(UserObject.MyUser.Id, "POST", "/chat", new JObject { ["Id"] = 901, ["UserId"] = RaiderId, ["UserName"] = "Raider", ["Text"] = "Hi", ["Time"] = 2 });
            RunUntil(() => Chat.ChatMessages[0].Count == 3);
            Assert.Equal("Hi", Row("globalChat", 0, "msg"));
        }

        [Fact]
        public void AnEmptyOrBlankChatLine_IsNotSent()
        {
            Start();
            AllianceObject().OpenSlider();
            AllianceObject().OpenChat();
            RunUntil(() => Log.Contains("GET /chat -> 200"));
            var input = Find("~/Alliance/allianceSlider/slider/tabs/chat/InputField/input").GetComponent<UIInput>();
            foreach (var text in new[] { "", "   " })
            {
                input.value = text;
                Chat.Instance.Submit();
            }

            // Thirty frames give any send time to reach the server log; neither the empty nor the
            // blank line may produce a POST /chat or a stored chat line.
            StartedGame.RunFrames(30);
            Assert.DoesNotContain(Log, l => l.StartsWith("POST /chat"));
            Assert.Empty(State.Chat);
        }

        [Fact]
        public void AllianceChat_IsFetched_ALineSentToTheAlliance_AndAMembersPushedLineShown()
        {
            // The embassy is needed because CreateAlliance goes through the client's alliance
            // editor.
            Start(withEmbassy: true);
            var id = CreateAlliance("Iron Wolves");
            // The raider joins and posts through the server under his own session, as a second
            // member would.
            AsRaider("POST", "/alliances/" + id + "/members", new { UserId = RaiderId });
            AsRaider("POST", "/alliances/" + id + "/chat", new { Text = "Reporting in" });
            // The alliance feed's line for the join: its Text holds the AllianceAction number.
            State.AllianceChat[id].Insert(0, new JObject { ["Id"] = 902, ["UserId"] = RaiderId, ["UserName"] = "Raider", ["AllianceId"] = id, ["IsAllianceFeedMessage"] = true, ["Text"] = ((int)AllianceAction.Join).ToString(), ["Time"] = 1 });
            StartedGame.RunFrames(5);

            AllianceObject().OpenSlider();
            RunUntil(() => Log.Contains("GET /alliances/" + id + "/chat -> 200"));
            // Row 0 is the raider's post, and row 1 is the inserted feed line, whose action number
            // is drawn as a sentence.
            RunUntil(() => Chat.ChatMessages[1].Count == 2);
            Assert.Equal("Reporting in", Row("allianceChat", 0, "msg"));
            Assert.Equal("Raider joined the alliance", Row("allianceChat", 1, "msg"));

            Find("~/Alliance/allianceSlider/slider/tabs/chat/InputField/input").GetComponent<UIInput>().value = "Hold the bridge";
            // Exceptions are counted before the submit, so one raised while the chat is redrawn
            // fails the check below.
            int exceptions = EngineLoop.LoggedExceptions.Count;
            Chat.Instance.Submit();
            RunUntil(() => Chat.ChatMessages[1].Count == 3);
            Assert.Contains("POST /alliances/" + id + "/chat -> 200", Log);
            // The server's first entry is the inserted feed line; after it come the raider's post
            // and the player's, in that order.
            Assert.Equal(new[] { "Reporting in", "Hold the bridge" }, State.AllianceChat[id].Skip(1).Select(m => (string)m["Text"]));
            Assert.Equal(id, Chat.ChatMessages[1][0].AllianceId);
            Assert.Equal("Hold the bridge", Row("allianceChat", 0, "msg"));
            // Redrawn, the feed line keeps its text and its sender "Info".
            Assert.Equal(exceptions, EngineLoop.LoggedExceptions.Count);
            // The new line pushes the feed line down to row 2.
            Assert.Equal("Raider joined the alliance", Row("allianceChat", 2, "msg"));
            Assert.Equal("Info", Row("allianceChat", 2, "name"));

            // The raider's next post reaches the player's client and shows at the top.
            AsRaider("POST", "/alliances/" + id + "/chat", new { Text = "On my way" });
            RunUntil(() => Chat.ChatMessages[1].Count == 4);
            Assert.Equal("On my way", Row("allianceChat", 0, "msg"));
        }

        private static Assets.Script.Game.Alliance.AllianceObject AllianceObject()
        {
            return Assets.Script.Game.Alliance.AllianceObject.Instance;
        }

        /// <summary>
        /// Reads one label of a chat row under the slider's chat tab; rows are numbered from 0, the
        /// newest.
        /// </summary>
        private static string Row(string chat, int row, string label)
        {
            return Find("~/Alliance/allianceSlider/slider/tabs/chat/" + chat + "/" + row + "/" + label).GetComponent<TextMeshPro>().text;
        }
    }
}
