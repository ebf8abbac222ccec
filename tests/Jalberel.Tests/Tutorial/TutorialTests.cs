using System.Collections.Generic;
using System.Linq;
using Assets.Tutorial.Scripts;
using Jalberel.Shared.Enums;
using Jalberel.Stubs.Server;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Jalberel.Tests.Tutorial
{
    /// <summary>
    /// The main tutorial (GameInitializer.FinishInitialization → TutorialInstanceMain → TutorialManager)
    /// and the extended tutorials (TutorialTriggerConditions), from the started game against the
    /// server stand-in. Each step is advanced the way the player does: a tap on the press collider or
    /// on a mirrored button, or the step's own timers and conditions.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>The bundled game data with the new player's command center damaged, as a new player's is.</summary>
        private static string NewPlayerData()
        {
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            var cc = data["StartingUser"]["WorldObjects"].First(o => (int)o["ObjectId"] == (int)GameObjectId.CommandCenter);
            cc["IsDamaged"] = true;
            // The showcase base (TutorialBaseCreator) has buildings up to level 10; the bundled data stops at 3.
            foreach (var building in ((JObject)data["Assets"]["Buildings"]).Properties().Select(p => (JObject)p.Value))
            {
                int max = (int?)building["MaxLevel"] ?? 0;
                foreach (var levels in building.Properties().Select(p => p.Value).OfType<JArray>().Where(a => a.Count == max + 1).ToList())
                {
                    while (levels.Count < 11) levels.Add(levels[max].DeepClone());
                }
                building["MaxLevel"] = System.Math.Max(max, 10);
            }
            return data.ToString();
        }

        /// <summary>
        /// Plays the current tutorial on: waits for the step's input block to lapse, then taps what the step
        /// waits for (the press collider, else the newest mirrored button), until <paramref name="done"/>.
        /// Returns the steps played, in order.
        /// </summary>
        private static List<string> PlayThrough(System.Func<bool> done, int maxTaps = 120)
        {
            var steps = new List<string>();
            System.Func<bool> seen = () =>
            {
                var current = TutorialManager.Instance.CurrentSequence;
                if (current != null && steps.LastOrDefault() != current.GetType().Name) steps.Add(current.GetType().Name);
                return done();
            };
            for (int i = 0; i < maxTaps && !seen(); i++)
            {
                var step = TutorialManager.Instance.CurrentSequence;
                if (StartedGame.RunUntil(() => seen() || TutorialManager.Instance.CurrentSequence != step, 30)) continue;
                StartedGame.RunUntil(() => seen() | !TutorialManager.BlockInput, 300);
                if (done() || TutorialManager.Instance.CurrentSequence != step) continue;

                if (step is TutorialSequence1_7)
                {
                    ZoomIntoBase();
                    continue;
                }
                if (step is TutorialSequence3_0) TypeName("Wolfgang");
                if (step is TutorialSequence4_9) TapFirstTaskPin();
                var button = MirroredButtonsManager.MirroredButtons.LastOrDefault(b => b != null);
                if (PressCollider.Instance.gameObject.activeSelf) PressCollider.Instance.OnPointerClick(null);
                else if (button != null) button.OnPointerClick(null);
                else if (!StartedGame.RunUntil(() => seen() || TutorialManager.Instance.CurrentSequence != step
                    || PressCollider.Instance.gameObject.activeSelf || MirroredButtonsManager.MirroredButtons.Any(b => b != null), 900)) break;
            }
            seen();
            return steps;
        }

        /// <summary>Spreads two fingers apart (Scrolling zooms in) until the camera has come down from the map into the base.</summary>
        private static void ZoomIntoBase()
        {
            float spread = 50f;
            StartedGame.RunUntil(() =>
            {
                spread += 10f;
                UnityEngine.Input.SetTouches(
                    new Touch { fingerId = 0, position = new Vector2(400 - spread, 300), phase = TouchPhase.Moved },
                    new Touch { fingerId = 1, position = new Vector2(400 + spread, 300), phase = TouchPhase.Moved });
                return JalberelGame.GameState != GameState.Map;
            }, 600);
            UnityEngine.Input.SetTouches();
        }

        /// <summary>Taps the pin of the first task still to explore: the task list hands it to OnSelectionChanged.</summary>
        private static void TapFirstTaskPin()
        {
            var view = ViewManager.Instance.Exploration;
            var task = view.ExploreTasks.First(t => !t.IsCollected);
            MarkupTaps.Tap(view.TaskList.GetComponentsInChildren<MarkUX.Views.CustomListItem>(true).First(p => p.Item == task));
        }

        /// <summary>Types into the name input: the markup's ValueChanged binding calls the view's InputValueChanged.</summary>
        private static void TypeName(string name)
        {
            var input = ViewManager.ViewReferences["ChangePlayerNameInput"].GetComponent<MarkUX.Views.InputField>();
            input.Text = name;
            ViewManager.Instance.ChangePlayerName.InputValueChanged(input);
        }

        [Fact]
        public void MainTutorial_PlaysFromItsFirstStepToItsLast_AndIsMarkedPlayed()
        {
            // A new player's start enters the main tutorial (FinishInitialization, then Init.Finished plays its first step).
            Assert.True(StartedGame.Start(NewPlayerData()));
            Assert.True(TutorialManager.Instance.InTutorial);
            Assert.False(TutorialTriggerConditions.CompletedMain);
            Assert.True(StartedGame.RunUntil(() => TutorialManager.Instance.CurrentSequence != null));
            Assert.IsType<TutorialSequence1_1>(TutorialManager.Instance.CurrentSequence);

            var steps = PlayThrough(() => !TutorialManager.Instance.InTutorial);

            var all = TutorialInstanceMain.InitializeMain().Select(s => s.GetType().Name).ToList();
            Assert.True(all.SequenceEqual(steps), string.Join(", ", steps));
            Assert.IsType<TutorialSequence5_5>(TutorialManager.Instance.CurrentSequence);
            Assert.Null(TutorialManager.Instance.CurrentSequenceList);
            Assert.True(PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.Main.ToString()));
        }
    
        /// <summary>Picks the first affordable building of the shop's production tab and confirms it on the grid (ApplySelected).</summary>
        private static PlayerBuildingObject PlaceNewBuilding()
        {
            UiUser.Instance.UiShop.GetComponent<UIButton>().OnClick();
            StartedGame.RunFrames(15);
            MarkupTaps.TapShopCategory(2);
            var index = ViewManager.Instance.Shop.ShopContentItems.FindIndex(p => !p.Locked);
            MarkupTaps.TapShopRow("Content", (index + 1).ToString());
            var placed = GridPlacer.Selected;
            GridPlacer.Instance.ApplySelected();
            return placed;
        }

        [Fact]
        public void WorkersTutorial_TakesOverTheFirstPlacement_AndNotOnceItIsPlayed()
        {
            Assert.True(StartedGame.Start());
            Assert.False(TutorialManager.Instance.InTutorial);
            Assert.True(World.Instance.CurrentBase.GetFreeCivilians() > 1);
            var baseId = World.Instance.CurrentBase.Id;

            var first = PlaceNewBuilding();

            // CheckIncreaseWorkers started the tutorial; its first step constructs the building itself.
            Assert.True(TutorialManager.Instance.InExtendedTutorial);
            Assert.IsType<IncreaseWorkersSequence1_1>(TutorialManager.Instance.CurrentSequence);
            Assert.True(StartedGame.RunUntil(() => first.Item.Id != 0
                && GameServer.Current.State.Bases[baseId].WorldObjects.Any(o => o.Id == first.Item.Id && o.ObjectId == (int)first.Item.ObjectId)));
            Assert.Contains(GameServer.Current.Log, l => l.StartsWith("POST /bases/" + baseId + "/buildings"));

            PlayThrough(() => TutorialManager.Instance.CurrentSequenceList == null);
            Assert.False(TutorialManager.Instance.InExtendedTutorial);
            Assert.True(PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.Workers.ToString()));

            TutorialManager.Instance.CurrentSequence = null;
            var second = PlaceNewBuilding();
            Assert.Null(TutorialManager.Instance.CurrentSequence);
            Assert.Contains(second, World.Instance.CurrentBase.BaseSceneObjects);
        }

        [Fact]
        public void ExtendedTutorials_OfBuildingsTheBaseAlreadyHas_AreSkippedAtTheStart()
        {
            Assert.True(StartedGame.Start());
            // The start base has a barracks and a research center: both lessons count as played.
            Assert.True(PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.TrainUnits.ToString()));
            Assert.True(PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.Research.ToString()));
            Assert.False(PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.Workers.ToString()));

            var center = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ResearchCenter)[0];
            TutorialTriggerConditions.CheckResearchConditions(center);
            var barracks = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.Barrack)[0];
            TutorialTriggerConditions.CheckTrainConditions(barracks);

            Assert.Null(TutorialManager.Instance.CurrentSequence);
            Assert.False(TutorialManager.Instance.InExtendedTutorial);
        }
    }
}
