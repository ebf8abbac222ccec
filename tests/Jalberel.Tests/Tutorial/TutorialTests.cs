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
        /// <summary>
        /// Plays the current tutorial on: waits for the step's input block to lapse, then taps what the step
        /// waits for (the press collider, else the newest mirrored button), until <paramref name="done"/>.
        /// Returns the steps played, in order.
        /// </summary>
        private static List<string> PlayThrough(System.Func<bool> done, int maxTaps = 120, bool firstButton = false)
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
                if (step is TrainUnitSequence1_6)
                {
                    TapSelectorBuild(2);
                    continue;
                }
                if (step is TutorialSequence3_0) TypeName("Wolfgang");
                if (step is TutorialSequence4_9) TapFirstTaskPin();
                // The newest mirrored button, or the first where a step's later ones lead back (firstButton).
                var buttons = MirroredButtonsManager.MirroredButtons.Where(b => b != null);
                var button = firstButton ? buttons.FirstOrDefault() : buttons.LastOrDefault();
                if (PressCollider.Instance.gameObject.activeSelf) PressCollider.Instance.OnPointerClick(null);
                else if (button != null) button.OnPointerClick(null);
                else if (!StartedGame.RunUntil(() => seen() || TutorialManager.Instance.CurrentSequence != step
                    || PressCollider.Instance.gameObject.activeSelf || MirroredButtonsManager.MirroredButtons.Any(b => b != null), 900)) break;
            }
            seen();
            return steps;
        }

        /// <summary>
        /// Step 1_6: once NGUI input is unblocked the player sets the selector's slider to the count and taps its
        /// build button once. NGUI's UICamera delivers that tap to the build button (its OnClick message), and the
        /// canvas's event system to the mirrored button over it.
        /// </summary>
        private static void TapSelectorBuild(int count)
        {
            Assert.True(StartedGame.RunUntil(() => Init.Instance.uiCamera.GetComponent<UICamera>().useMouse));
            var popup = Init.Instance.UiObjectsRoot.FindChild("Unit/selectorPopup");
            var slider = popup.FindChild("slider").GetComponent<UISlider>();
            slider.value = count / (float)(slider.numberOfSteps - 1);
            popup.FindChild("buildButton").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            MirroredButtonsManager.MirroredButtons.Single(b => b != null && b.name == "Mirrored_buildButton").OnPointerClick(null);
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
            // A new player's start (the host's "new-player", on the bundled data) enters the main tutorial
            // (FinishInitialization, then Init.Finished plays its first step).
            Assert.True(StartedGame.Start(UnityPlayer.GameServerHost.NewPlayerGameData()));
            Assert.True(TutorialManager.Instance.InTutorial);
            Assert.False(TutorialTriggerConditions.CompletedMain);
            Assert.True(StartedGame.RunUntil(() => TutorialManager.Instance.CurrentSequence != null));
            Assert.IsType<TutorialSequence1_1>(TutorialManager.Instance.CurrentSequence);

            var steps = PlayThrough(() => !TutorialManager.Instance.InTutorial);

            var all = TutorialInstanceMain.InitializeMain().Select(s => s.GetType().Name).ToList();
            Assert.True(all.SequenceEqual(steps), string.Join(", ", steps));
            Assert.True(EngineLoop.LoggedExceptions.Count == 0, string.Join("\n", EngineLoop.LoggedExceptions));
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
        public void TrainUnitsTutorial_StartsWhenTheFirstBarracksIsFinished_AndTrainsASoldierToItsLastStep()
        {
            // A base without barracks (and past the workers lesson, which would take over the placement).
            Assert.True(Base.BaseGame.Start(data =>
                ((JArray)data["StartingUser"]["WorldObjects"]).Remove(Base.BaseGame.StartingObject(data, GameObjectId.Barrack))));
            TutorialTriggerConditions.SetTutorialPlayed(ExtendedTutorial.Workers);
            GridPlacer.Instance.PlaceNewBuilding(GameObjectId.Barrack);
            var barracks = GridPlacer.Selected;
            GridPlacer.Instance.ApplySelected();

            // Finished at once (its 20 s cost no gold): its completion starts the lesson.
            Assert.True(StartedGame.RunUntil(() => barracks.Item.Id > 0));
            GridPlacer.Instance.ForceSelection(barracks);
            Base.BaseGame.MenuButton("buildingSpeedUp").OnClick();
            Assert.True(StartedGame.RunUntil(() => TutorialManager.Instance.InExtendedTutorial));
            var steps = PlayThrough(() => TutorialManager.Instance.CurrentSequenceList == null, firstButton: true);

            var all = TutorialInstanceTrainUnit.InitializeTrainUnit().Select(s => s.GetType().Name).ToList();
            Assert.True(all.SequenceEqual(steps), string.Join(", ", steps));
            Assert.False(TutorialManager.Instance.InExtendedTutorial);
            Assert.True(PlayerPrefsManager.IsTutorialPlayed(ExtendedTutorial.TrainUnits.ToString()));
            Assert.True(StartedGame.RunUntil(() => Base.BaseGame.ServerBase.WorldObjects.Any(o => o.ObjectId == (int)GameObjectId.Soldier)));
            // The one tap queued the units once, with the slider's count.
            var soldiers = Assert.Single(Base.BaseGame.ServerBase.WorldObjects, o => o.ObjectId == (int)GameObjectId.Soldier);
            Assert.Equal(barracks.Item.Id, soldiers.BuiltIn);
            Assert.Equal(2, soldiers.Count);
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
