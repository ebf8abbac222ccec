using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.MarkUX.ViewModels;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using Jalberel.Stubs.Server;
using Jalberel.Tests.Input;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Jalberel.Tests.WorldMap
{
    /// <summary>
    /// The world map's jobs from the started game against the server stand-in: the bases of the areas
    /// in view, the nearby bases with buildings, another base's popup, search, attacks and their
    /// resolution, resource tiles (collect, return units).
    /// </summary>
    public class WorldMapTests
    {
        /// <summary>
        /// StartedGame.Start after dropping what the last started game left in statics: the singletons
        /// ("if (Instance == null) Instance = this" keeps the first scene's objects) and the started flag.
        /// </summary>
        private static bool Start(string gameDataJson = null)
        {
            // Ended while its NetworkHandler is still reachable, so its awaited replies come in and it disconnects.
            StartedGame.EndEarlierGame();
            foreach (var type in typeof(global::World).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
                }
            }

            Init.IsGameStarted = false;
            return StartedGame.Start(gameDataJson);
        }

        private static BaseRecord ServerBase(string name) => GameServer.Current.State.Bases.Values.Single(b => b.Name == name);
        private static int Logged(string entry) => GameServer.Current.Log.Count(l => l == entry);
        private static ClientBaseRepository Repository => WorldBaseManager.Instance.Repository;
        private static BaseInfoPopup Popup => GameObject.Find("MarkUX/ViewManager/BaseInfoPopup").GetComponent<BaseInfoPopup>();

        /// <summary>The bundled game data plus a radio tower (one movement at a time) and three soldiers at home.</summary>
        private static string WithRadioTowerAndSoldiers()
        {
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            data["Assets"]["Buildings"]["35"] = JObject.Parse("{ 'Id': 35, 'NameTextId': 1020, 'Category': 2, 'TileSize': { 'X': 2, 'Y': 2 }, 'MaxLevel': 1, 'Costs': [[], []], 'BuildTimes': [0, 10], 'InitialStorage': 0, 'Xp': [0, 2], 'Hitpoints': 200, 'UnlocksOneAtLevels': [1] }");
            var objects = (JArray)data["StartingUser"]["WorldObjects"];
            objects.Add(JObject.Parse("{ 'ObjectId': 35, 'Level': 1, 'X': 16, 'Y': 16 }"));
            for (int i = 0; i < 3; i++) objects.Add(JObject.Parse("{ 'ObjectId': 80, 'Level': 1, 'X': 0, 'Y': 0 }"));
            return data.ToString();
        }

        private static int SoldiersAtHome(BaseRecord home) =>
            home.WorldObjects.Where(o => o.ObjectId == 80 && o.BaseId == home.Id && o.AvailableFrom <= GameServer.Current.NowSeconds).Sum(o => o.Count);

        /// <summary>
        /// What the popup's attack and occupy buttons call (BaseInfoPopup.AttackEnemyBase /
        /// OccupyResourceTile): the attack planning view.
        /// </summary>
        private static void PlanAttackOn(BaseRecord target)
        {
            Attack.Instance.AttackFromBaseInteraction(target.Id);
            Assert.True(StartedGame.RunUntil(() => Attack.Instance.IsInPlanningView));
            StartedGame.RunFrames(40);
        }

        /// <summary>
        /// Taps the soldiers' item of the attack view once a soldier, then presses send. NGUI's UICamera casts the tap from the UI
        /// camera, keeps the hit on the item's collider as lastHit (its transform is the rigidbody's, the item frame) and clicks the
        /// item (the UICamera stand-in lays out no widgets, so it hands no widget a tap).
        /// </summary>
        private static ClientAttack SendSoldiers(int count)
        {
            var item = Init.Instance.UiObjectsRoot.Find("AttackScreen/BottomPanel/frame/grid/" + (int)GameObjectId.Soldier).gameObject;
            for (int i = 0; i < count; i++)
            {
                var centre = item.GetComponent<Collider>().bounds.center;
                UICamera.lastHit = Physics.RaycastAll(new Ray(centre - Vector3.forward * 10f, Vector3.forward)).Single(h => h.collider.gameObject == item);
                UICamera.selectedObject = item;
                item.SendMessage("OnClick");
            }
            Attack.Instance.apply();
            Assert.True(StartedGame.RunUntil(() => Troops.OutgoingMovements.Any(m => m.AttackId > 0)));
            return Troops.Attacks.Single();
        }

        /// <summary>
        /// Two fingers on the screen moving together (the map: Cam turns to it above size 85 in the base view) or apart (a base: at
        /// 35 or below on the map), a frame a step, gesture after gesture, until the view has turned.
        /// </summary>
        private static void Pinch(bool apart, GameState until)
        {
            for (int gesture = 0; gesture < 3 && GameStateManager.GameState != until; gesture++)
            {
                for (int i = 0; i < 30 && GameStateManager.GameState != until; i++)
                {
                    float half = apart ? 20f + 20f * i : 600f - 20f * i;
                    UnityEngine.Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(640f - half, 360f) }, new Touch { fingerId = 1, position = new Vector2(640f + half, 360f) });
                    StartedGame.RunFrames(1);
                }
                UnityEngine.Input.SetTouches();
                StartedGame.RunFrames(1);
            }
            Assert.True(StartedGame.RunUntil(() => GameStateManager.GameState == until));
        }

        /// <summary>Where a base's icon shows on the screen, once the map shows it.</summary>
        private static Vector3 IconOnScreen(BaseRecord target)
        {
            Assert.True(StartedGame.RunUntil(() => BaseInteractionPool.GetBaseInteractionByBaseId(target.Id)?.gameObject.activeInHierarchy == true));
            var icon = BaseInteractionPool.GetBaseInteractionByBaseId(target.Id);
            return Init.Instance.mainCamera.WorldToScreenPoint(icon.GetComponent<Collider>().bounds.center);
        }

        [Fact]
        public void TheAreasAroundTheCameraBringTheirBasesAndEachCallAsksForTheNeighboursNotYetFresh()
        {
            Assert.True(Start());
            var raider = ServerBase("Raider Camp");
            var tile = ServerBase("Metal field");
            Assert.True(StartedGame.RunUntil(() => BaseInteractionPool.GetClientBaseByBaseId(raider.Id) != null));

            var cached = Repository.GetBasesInAreaFromCache(new Point(1, 1));
            var otherBase = Assert.IsType<ClientPlayerBase>(cached.Single(b => b.Id == raider.Id));
            Assert.Equal(BaseType.PlayerBase, otherBase.BaseType);
            Assert.Equal("Raider", otherBase.UserName());
            Assert.Equal(BaseType.MetalTile, Assert.IsType<ClientResourceTile>(cached.Single(b => b.Id == tile.Id)).BaseType);
            Assert.DoesNotContain(cached, b => b.Id == global::World.Instance.CurrentBase.Id);

            // The centre area is fresh after one call; its neighbours without bases are not, so a
            // second call still asks for them.
            List<ClientBaseArea> first = null, second = null;
            Repository.GetClientBasesInAreas(new Point(1, 1), areas => first = areas);
            Assert.True(StartedGame.RunUntil(() => first != null));
            Repository.GetClientBasesInAreas(new Point(1, 1), areas => second = areas);
            Assert.True(StartedGame.RunUntil(() => second != null));
            Assert.NotEmpty(second);
            Assert.DoesNotContain(second, a => a.Location.Equals(new Point(1, 1)));

            // The raider's base moved into area (2, 1); fetched again (as its popup does), it leaves area (1, 1).
            raider.Bounds.Min.X += 100;
            raider.Bounds.Max.X += 100;
            ClientBase moved = null;
            Repository.ForceGetClientBase(raider.Id, b => moved = b);
            Assert.True(StartedGame.RunUntil(() => moved != null));
            Assert.DoesNotContain(Repository.GetBasesInAreaFromCache(new Point(1, 1)), b => b.Id == raider.Id);
            Assert.Contains(Repository.GetBasesInAreaFromCache(new Point(2, 1)), b => b.Id == raider.Id);
        }

        [Fact]
        public void PanningBringsTheBasesOfTheNeighbourAreasNotFetchedYet()
        {
            // The raider's camp lies in area (2, 1) and the metal field in (3, 1), beside the home base's (1, 1).
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            data["OtherPlayers"][0]["Base"]["X"] = 250;
            data["ResourceTiles"][0]["X"] = 330;
            Assert.True(Start(data.ToString()));
            var raider = ServerBase("Raider Camp");
            var tile = ServerBase("Metal field");
            Assert.True(StartedGame.RunUntil(() => Repository.GetBasesInAreaFromCache(new Point(2, 1)).Any(b => b.Id == raider.Id)));
            // The field last changed an hour ago.
            tile.WorldObjectsLastUpdated -= 3600;
            var cam = Camera.main.GetComponent<Cam>();
            void PanTo(int x, int y)
            {
                cam.goTo(Map.GridToWorldPos(new Point(x, y)));
                StartedGame.RunFrames(40);
            }

            // Half a minute on by the client's clock, the raider's area is fetched again with the camera in (1, 2), so it
            // holds the server's time. Each reply sets that clock to the server's, which here follows the game's.
            GameServer.Current.Clock = () => DateTimeOffset.FromUnixTimeMilliseconds(Server.TimeStampMs);
            var localTimeStamp = typeof(ClientBaseRepository).GetMethod("GetLocalTimeStampForArea", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(StartedGame.RunUntil(() => Server.TimeStamp - (int)localTimeStamp.Invoke(Repository, new object[] { new Point(2, 1) }) > 30, 60 * 30));
            PanTo(150, 250);
            Assert.True(StartedGame.RunUntil(() => Repository.GetTimeStampForArea(new Point(2, 1)) > 0));
            // Back to (1, 1), then into the raider's area: (3, 1) is asked for the first time.
            PanTo(150, 150);
            PanTo(250, 150);

            Assert.True(StartedGame.RunUntil(() => Repository.GetBasesInAreaFromCache(new Point(3, 1)).Any(b => b.Id == tile.Id)));
        }

        [Fact]
        public void ZoomingInOverANearBaseDrawsItsBuildings()
        {
            Assert.True(Start());
            var raider = ServerBase("Raider Camp");
            Pinch(false, GameState.Map);
            // The tap on its icon moves the camera over the base, whose ground the camera's trigger then meets.
            TapInput.Tap(IconOnScreen(raider));
            StartedGame.RunFrames(15);

            Pinch(true, GameState.Base);
            Assert.True(StartedGame.RunUntil(() => Logged("GET /worlds/world1/bases -> 200") == 1));
            // The reply is applied on a later step of the queue (0.1 s).
            Func<IEnumerable<WorldBaseBuildingObject>> drawn = () => UnityEngine.Object.FindObjectsOfType<WorldBaseBuildingObject>().Where(b => b.Item.BaseId == raider.Id);
            Assert.True(StartedGame.RunUntil(() => drawn().Any()));
            Assert.Equal(new[] { GameObjectId.GuardTower, GameObjectId.CommandCenter }, drawn().Select(b => b.Item.ObjectId).OrderBy(id => id));
        }

        [Fact]
        public void ATapOnAnotherPlayersBaseIconOpensItsPopupWithTheBaseAndAMissingBaseIsDropped()
        {
            Assert.True(Start());
            var raider = ServerBase("Raider Camp");
            var popup = Popup; // GameObject.Find no longer finds it once Close has hidden it
            Pinch(false, GameState.Map);

            TapInput.Tap(IconOnScreen(raider));
            Assert.True(StartedGame.RunUntil(() => popup.EnemyBase.PlayerName == "Raider"));
            Assert.Equal(1, Logged("GET /bases/" + raider.Id + " -> 200"));
            Assert.Equal("Raider Camp", popup.EnemyBase.BaseName);
            // Its guard tower, with the count hidden.
            Assert.Equal("?", Assert.Single(popup.EnemyBase.Troops).Amount);
            Assert.True(popup.EnemyBaseRegion.Enabled);
            Assert.False(popup.LoadingRegion.Enabled);

            // A tap on nothing closes it. A base the server no longer has: its icon is dropped from the map.
            TapInput.Tap(new Vector3(5f, 5f, 0f));
            Assert.False(popup.Enabled);
            GameServer.Current.State.Bases.Remove(raider.Id);
            TapInput.Tap(IconOnScreen(raider));
            Assert.True(StartedGame.RunUntil(() => Logged("GET /bases/" + raider.Id + " -> 404") == 1));
            // The failure is applied on a later step of the queue (0.1 s), not within a set number of frames.
            Assert.True(StartedGame.RunUntil(() => BaseInteractionPool.GetClientBaseByBaseId(raider.Id) == null));
        }

        [Fact]
        public void ATapOnAResourceTileIconOpensItsPopupWithTheResourceLeft()
        {
            Assert.True(Start());
            var tile = ServerBase("Metal field");
            var popup = Popup;
            Pinch(false, GameState.Map);

            TapInput.Tap(IconOnScreen(tile));
            Assert.True(StartedGame.RunUntil(() => popup.NeutralResourceTileRegion.Enabled));
            Assert.Equal("METAL", popup.NeutralResourceTile.Resource);
            Assert.Equal("1000", popup.NeutralResourceTile.Amount);
            Assert.True(popup.NeutralResourceTile.CanOccupy);
        }

        [Fact]
        public void SearchListsTheUsersWhoseNameMatches()
        {
            Assert.True(Start());
            var root = Init.Instance.UiObjectsRoot.Find("Search");
            var input = root.Find("InputField").GetComponent<UIInput>();
            var panel = root.Find("list/bg_Search/draggablePanel").GetComponent<UIPanel>();
            var search = root.GetComponent<Search>();
            StartedGame.RunFrames(2);

            input.value = "raid";
            search.SearchFor();
            Assert.True(StartedGame.RunUntil(() => Logged("GET /search -> 200") == 1));
            // The reply is applied on the queue's next 0.1 s step, not within a set number of frames.
            Assert.True(StartedGame.RunUntil(() => panel.transform.Cast<Transform>().Any(t => t.gameObject.activeSelf)));

            var rows = panel.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.Find("name").GetComponent<TextMeshPro>().text).ToList();
            Assert.True(rows.SequenceEqual(new[] { "Raider" }), string.Join("\n", EngineLoop.LoggedExceptions.Select(e => e.ToString()).Take(3)));
        }

        [Fact]
        public void AnAttackIsRefusedWithoutUnitsAndOtherwiseSentAsATroopMovement()
        {
            Assert.True(Start(WithRadioTowerAndSoldiers()));
            var raider = ServerBase("Raider Camp");
            var home = GameServer.Current.State.Bases[global::World.Instance.CurrentBase.Id];
            PlanAttackOn(raider);

            Attack.Instance.apply();
            StartedGame.RunFrames(10);
            Assert.Equal(LanguageManager.getText(2818), GameObject.Find("UIParticleCamera/HUDAlerts/HUDMessageUI").GetComponent<TextMeshPro>().text);
            Assert.Equal(0, Logged("POST /attacks -> 200"));
            Assert.Empty(Troops.Attacks);

            var attack = SendSoldiers(2);
            var sent = (JObject)GameServer.Current.State.Attacks.Single();
            Assert.Equal(attack.Id, (int)sent["Id"]);
            Assert.Equal(raider.Id, (int)sent["TargetBaseId"]);
            Assert.Equal(2, (int)sent["AttackingItems"]["80"]["Count"]);
            Assert.Equal(1, SoldiersAtHome(home));
            var movement = Troops.OutgoingMovements.Single(m => m.AttackId == attack.Id);
            Assert.Equal(raider.Id, movement.TargetBase.Id);
            Assert.Equal(home.Id, movement.SourceBase.Id);
        }

        [Fact]
        public void AnAttackTravelsItsDistanceInMinutesOverTheSlowestUnitsSpeed()
        {
            // Soldiers at speed 3 over the 44 fields from the home base to the raider's: 44 * 60 / 3 s.
            var data = JObject.Parse(WithRadioTowerAndSoldiers());
            data["Assets"]["Units"]["80"]["Speed"] = 3;
            Assert.True(Start(data.ToString()));
            PlanAttackOn(ServerBase("Raider Camp"));

            var attack = SendSoldiers(2);

            Assert.Equal(880, attack.ArrivalTime - attack.DepartureTime);
            var sent = (JObject)GameServer.Current.State.Attacks.Single();
            Assert.Equal(880, (long)sent["ArrivalTime"] - (long)sent["DepartureTime"]);
        }

        [Fact]
        public void AResolvedAttackOnABaseBringsTheSurvivorsHomeAndRefreshesBothBases()
        {
            Assert.True(Start(WithRadioTowerAndSoldiers()));
            var raider = ServerBase("Raider Camp");
            var home = GameServer.Current.State.Bases[global::World.Instance.CurrentBase.Id];
            PlanAttackOn(raider);
            var attack = SendSoldiers(3);
            // The planning view fetched the target only if the areas had not yet brought it.
            int fetched = Logged("GET /bases/" + raider.Id + " -> 200");

            Assert.NotNull(Handlers.ResolveAttack(attack.Id));
            Assert.True(StartedGame.RunUntil(() => !Troops.AllMovements.Any(m => m.AttackId == attack.Id)));
            Assert.True(StartedGame.RunUntil(() => Logged("GET /bases/" + raider.Id + " -> 200") > fetched && Logged("GET /bases/" + home.Id + "/units -> 200") == 1));
            // The replies are applied on the queue's later steps (0.1 s each).
            Assert.True(StartedGame.RunUntil(() => global::World.Instance.CurrentBase.WorldObjects.Any(o => o.SourceBaseId == raider.Id)));

            Assert.Empty(Troops.Attacks);
            Assert.Empty(GameServer.Current.State.Attacks);
            Assert.Equal(1, Logged("GET /bases/" + home.Id + "/units -> 200"));
            Assert.True(Logged("GET /users/" + home.UserId + "/storage -> 200") >= 2);
            // The guard tower's 20 cannot kill a 40-hitpoint soldier: all three march home.
            var returning = global::World.Instance.CurrentBase.WorldObjects.Where(o => o.ObjectId == GameObjectId.Soldier && o.SourceBaseId == raider.Id).ToList();
            Assert.Equal(3, returning.Sum(o => o.Count));
            Assert.True(returning.All(o => o.BaseId == home.Id && o.AvailableFrom > Server.TimeStamp));
        }

        [Fact]
        public void AnOccupiedResourceTileIsCollectedIntoTheHomeStorageAndItsUnitsReturn()
        {
            Assert.True(Start(WithRadioTowerAndSoldiers()));
            var tile = ServerBase("Metal field");
            var popup = Popup; // GameObject.Find no longer finds it once the attack view has hidden it
            var home = GameServer.Current.State.Bases[global::World.Instance.CurrentBase.Id];
            PlanAttackOn(tile);
            var attack = SendSoldiers(3);
            int fetched = Logged("GET /bases/" + tile.Id + " -> 200");
            Handlers.ResolveAttack(attack.Id);
            Assert.True(StartedGame.RunUntil(() => Logged("GET /bases/" + tile.Id + " -> 200") > fetched && !Troops.Attacks.Any()));
            // The tile's and the home units' replies are applied on the queue's later steps (0.1 s each).
            Assert.True(StartedGame.RunUntil(() => BaseInteractionPool.GetClientBaseByBaseId(tile.Id).OccupationState != BaseOccupationState.None
                && global::World.Instance.CurrentBase.WorldObjects.Any(o => o.BaseId == tile.Id)));
            Assert.Equal(BaseOccupationState.Occupied, BaseInteractionPool.GetClientBaseByBaseId(tile.Id).OccupationState);
            Assert.Equal(3, global::World.Instance.CurrentBase.WorldObjects.Where(o => o.BaseId == tile.Id).Sum(o => o.Count));

            // Gathering for an hour: 1500 metal an hour, capped by three soldiers carrying 10 each.
            GameServer.Current.Clock = () => System.DateTimeOffset.UtcNow.AddHours(1);
            float metalBefore = home.WorldObjects.Where(o => GameServer.Current.State.StorageCurrency(o.ObjectId) == (int)Currency.Metal).Sum(o => o.Storage);
            fetched = Logged("GET /bases/" + tile.Id + " -> 200");
            popup.OpenFromStrategy(Vector3.zero, tile.Id);
            // Shown once the reply is applied on a later step of the queue: the popup holds the fetched tile.
            var shownBase = typeof(BaseInfoPopup).GetField("_clientBase", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(StartedGame.RunUntil(() => Logged("GET /bases/" + tile.Id + " -> 200") > fetched && popup.Enabled && shownBase.GetValue(popup) is ClientResourceTile));
            popup.CollectResources();
            Assert.True(StartedGame.RunUntil(() => Logged("GET /bases/" + tile.Id + "/collect -> 200") == 1));
            Assert.Equal(metalBefore + 30, home.WorldObjects.Where(o => GameServer.Current.State.StorageCurrency(o.ObjectId) == (int)Currency.Metal).Sum(o => o.Storage));
            Assert.Equal(970, tile.Storage[0].Amount);

            BaseInteractionPool.GetBaseInteractionByBaseId(tile.Id).ReturnTroops();
            Assert.True(StartedGame.RunUntil(() => Logged("PATCH /bases/" + tile.Id + "/units -> 200") == 1));
            // The reply is applied on a later step of the queue (0.1 s).
            Assert.True(StartedGame.RunUntil(() => global::World.Instance.CurrentBase.WorldObjects.Any(o => o.SourceBaseId == tile.Id)));
            Assert.Empty(tile.WorldObjects);
            Assert.Equal(0, tile.OccupationState);
            var back = global::World.Instance.CurrentBase.WorldObjects.Where(o => o.ObjectId == GameObjectId.Soldier && o.SourceBaseId == tile.Id).ToList();
            Assert.Equal(3, back.Sum(o => o.Count));
            Assert.True(back.All(o => o.BaseId == home.Id));
        }

        [Fact]
        public void ATileOccupiedTwiceShowsOneMovementOfAllItsUnitsThereAndBack()
        {
            // A second radio tower: two movements at a time.
            var data = JObject.Parse(WithRadioTowerAndSoldiers());
            ((JArray)data["StartingUser"]["WorldObjects"]).Add(JObject.Parse("{ 'ObjectId': 35, 'Level': 1, 'X': 16, 'Y': 19 }"));
            Assert.True(Start(data.ToString()));
            var tile = ServerBase("Metal field");
            int sent = 0;
            foreach (var count in new[] { 1, 2 })
            {
                PlanAttackOn(tile);
                Handlers.ResolveAttack(SendSoldiers(count).Id);
                sent += count;
                Assert.True(StartedGame.RunUntil(() => global::World.Instance.CurrentBase.WorldObjects.Where(o => o.BaseId == tile.Id).Sum(o => o.Count) == sent));
            }

            // The occupation is shown as one movement from the home base to the tile, and their return as one back.
            Assert.True(StartedGame.RunUntil(() => Troops.OutgoingMovements.Any(m => !m.IsAttack && m.TargetBase.Id == tile.Id)));
            var movement = Troops.OutgoingMovements.Single(m => !m.IsAttack && m.TargetBase.Id == tile.Id);
            Assert.Equal(3, movement.Units.Where(u => u.Id == GameObjectId.Soldier).Sum(u => u.Count));
            BaseInteractionPool.GetBaseInteractionByBaseId(tile.Id).ReturnTroops();
            Assert.True(StartedGame.RunUntil(() => Troops.AllMovements.Any(m => m.SourceBase.Id == tile.Id)));
            Assert.Equal(3, Troops.AllMovements.Single(m => m.SourceBase.Id == tile.Id).Units.Sum(u => u.Count));
        }
    }
}
