/*
 * Walks the player through a four-step extended tutorial that ends at the civilian-plus button of
 * the building currently held by GridPlacer. Step 1_1 commits that building's placement and opens
 * its menu on Reset. Step 1_2 mirrors the civilian-plus button so that one press clicks the real
 * button and advances. Step 1_3 speaks a follow-up line, and step 1_4 closes the tutorial.
 * TutorialManager drives them by calling Reset on the old step and then Play on the next; steps
 * 1_1 and 1_2 both read the shared GridPlacer.Selected. Delayed actions started through
 * PerformSequenceAction run on the manager and outlive the step that started them, until
 * CancelSequenceAction stops them.
 */
using Assets.Tutorial.Scripts;
using WelveRix.Network;
using GameAnalyticsSDK;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using UnityEngine;
using UnityEngine.Events;
using Bounds = Jalberel.Shared.Models.Util.Bounds;

namespace Assets.Tutorial.Scripts
{
    public class IncreaseWorkersSequence1_1 : ITutorialSequence
    {
        /// <summary>
        /// A fresh object is built on each read. A BlockActionTime of one second sets
        /// TutorialManager.BlockInput for that long when this step starts. AutoContinueAfter 0
        /// means no timed advance, so the step leaves through ForceContinue or an outside
        /// PlaySequence call.
        /// </summary>
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 1f,
                    BlockActionTime = TutorialManager.BlockActionsTime,
                    AutoContinueAfter = 0
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialIncreaseWorkers", GetType().Name);

            // The placement is committed during Play itself, not on a later player action.
            SetContinueCondition();

            ConversationManager.Instance.RevealCharacter();
            ConversationManager.Instance.SetCharacterTrigger("Action_Waving");
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_IncreaseWorkers[0], "Action_AngryTalk", false, true);

            // This fallback runs ForceContinue if 121 seconds pass. The coroutine lives on the
            // manager and keeps running after this step is left, until CancelSequenceAction runs,
            // as in 1_2's Reset or 1_4's Play.
            TutorialManager.Instance.PerformSequenceAction(ForceContinue, 121f);
        }

        public void Reset()
        {
            // Reset runs before the next step's Play, so the selected building's menu is already
            // open when step 1_2 looks up its civilian-plus button 0.5 s later.
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialIncreaseWorkers", GetType().Name);
            AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
            ConversationManager.Instance.HideText();
            GridPlacer.Instance.OpenSelectedBuildingMenu();
        }

        private void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
            Apply();
        }

        /// <summary>
        /// Commits GridPlacer.Selected at NewGridPos. The effect position is the building's
        /// transform offset by 0.7 of its X size, 10 units up and half its Y size: a 4x2 item gives
        /// an offset of (2.8, 10, 1.0).
        /// </summary>
        private void Apply()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "Building", GridPlacer.Selected.Item.ObjectId.ToString());
            var worldPosition = GridPlacer.Selected.transform.position + new Vector3(GridPlacer.Selected.Item.Size().X * 0.7f, 10, GridPlacer.Selected.Item.Size().Y * 0.5f);

            var selectedItem = GridPlacer.Selected.Item;
            // Bounds come from the grid position chosen during placement and the tile size of the
            // building type in Globals, not from Size(). They are written into the item before
            // either branch uses it.
            selectedItem.Bounds = new Bounds(GridPlacer.Instance.StateInfo.NewGridPos.X, GridPlacer.Instance.StateInfo.NewGridPos.Y, Globals.GameObjects.Buildings[selectedItem.ObjectId].TileSize);

            // An Id of 0 takes the construction path and gets an Upgrade HUD, which step 1_2 reads
            // to time its fallback. Any other Id is sent as a move, and a moved building gets no
            // such HUD.
            if (GridPlacer.Selected.Item.Id == 0)
            {
                World.Instance.CurrentBase.BaseSceneObjects.Add(GridPlacer.Selected);
                ParticleManager.ConstructEffect.PlayEffect(worldPosition);
                GridPlacer.Instance.ConstructBuilding(selectedItem);
                UIBase.SetBuildingHuds(GridPlacer.Selected, selectedItem.StartTime, selectedItem.AvailableFrom, ProgressType.Upgrade);
            }
            else
            {
                // Both response callbacks are empty, so the outcome of the move request has no
                // effect on the tutorial flow.
                ClientRequestQueue.AddItem(new MoveBuildingRequest(selectedItem),
                    response => { },
                    response => { },
                    GridPlacer.Selected);
                ParticleManager.BuildingDropEffect.PlayEffect(worldPosition);
            }

            // Runs on both branches.
            ResetMovement();
        }

        /// <summary>
        /// Ends placement mode and returns GridPlacer to plain selection. The lookup assumes a
        /// tagged "world" object with a Base/Building child.
        /// </summary>
        private void ResetMovement()
        {
            GridPlacer.Selected.ResetBuildingPlacementIndication();
            GridPlacer.Selected.transform.parent = GameObject.FindGameObjectWithTag("world").transform.FindChild("Base/Building").transform;
            GridPlacer.Instance.FixYpositionForBuilding(GridPlacer.Selected.Item, GridPlacer.Selected.transform);
            GridPlacer.Instance.SetState(BuildingInteractionState.SelectionActive);
            GridPlacer.Instance.HideConfirm();
        }

        /// <summary>
        /// Clears the character, mirrored buttons and arrows before jumping. PlaySequence(3) then
        /// resets whichever step is current. Index 3 is absolute, so with the four steps listed in
        /// order it lands on 1_4.
        /// </summary>
        private void ForceContinue()
        {
            ConversationManager.Instance.HideCharacter(false);
            MirroredButtonsManager.ClearMirroredButtons();
            TutorialUtilityArrows.ClearArrows();
            TutorialManager.Instance.PlaySequence(3);
        }
    }

    public class IncreaseWorkersSequence1_2 : ITutorialSequence
    {
        /// <summary>
        /// The mirror created by SetContinueCondition; ButtonClickFunctions renames it when
        /// pressed.
        /// </summary>
        private MirroredButton _savedMirroredButton;

        public IncreaseWorkersSequence1_2()
        {
        }

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 1f,
                    BlockActionTime = TutorialManager.BlockActionsTime,
                    AutoContinueAfter = 0
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialIncreaseWorkers", GetType().Name);

            // The mirrored button appears 0.5 s into Play. If CancelSequenceAction runs before
            // then, it is never created.
            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 0.5f);

            PlayerBuildingObject building = GridPlacer.Selected;
            var myHuds = building.myHuds;
            var upgradeHud = myHuds.Find(x => x.BarType == ProgressType.Upgrade);
            // The step is forced on one second before the upgrade timer ends. A moved building
            // has no Upgrade progress bar; without one, upgradeHud is null and no timer is set.
            if (upgradeHud != null)
            {
                var timeLeft = upgradeHud.GetTimeLeft();
                TutorialManager.Instance.PerformSequenceAction(ForceContinue, timeLeft - 1);
            }

            // A manual arrow at the civilian-plus preset offset; Reset clears it.
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.CivilianPlusNgui), null, false, 1);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialIncreaseWorkers", GetType().Name);
            // Stops every manager coroutine, including this step's upgrade-timer fallback and the
            // 121 s fallback left running by step 1_1.
            TutorialManager.Instance.CancelSequenceAction();
            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        private void SetContinueCondition()
        {
            // The path must match the UI hierarchy exactly for the lookup to find the real button.
            GameObject increaseWorkerButton = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianPlus").gameObject;

            // AppendedActions carries ButtonClickFunctions, this step's only way forward apart
            // from the timed fallback.
            var mirroredButtonSettings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = increaseWorkerButton,
                RunNguiButton = true,
                AppendedActions = new System.Collections.Generic.List<UnityAction> { ButtonClickFunctions }
            };

            _savedMirroredButton = MirroredButtonsManager.CreateMirroredButton(mirroredButtonSettings);
        }

        private void ButtonClickFunctions()
        {
            GameObject increaseWorkerButton = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianPlus").gameObject;
            _savedMirroredButton.transform.name = "civilianPlus";

            // Must be here for main button to animate.
            increaseWorkerButton.GetComponent<Button>().OnClicked();

            // Advances to the next entry in the list, which is 1_3 when the steps are listed in
            // order.
            TutorialManager.Instance.PlaySequenceInvoke();
        }

        public void ForceContinue()
        {
            // Skips one step: at index 1 this plays index 3. The lookup is by type, so it finds
            // this class's entry even if the list holds a different instance.
            TutorialManager.Instance.PlaySequence(TutorialManager.Instance.GetIndexOfSequence(this) + 2);
        }
    }

    /// <summary>
    /// Speaks the second line. Play starts no timer and no advance of its own, so leaving this step
    /// takes an outside PlaySequence call.
    /// </summary>
    public class IncreaseWorkersSequence1_3 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 1f,
                    BlockActionTime = TutorialManager.BlockActionsTime,
                    AutoContinueAfter = 0
                };
            }
        }

        public void Play()
        {
            SetContinueCondition();

            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialIncreaseWorkers", GetType().Name);
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_IncreaseWorkers[1], "Action_AngryTalk", false, true);
        }

        public void Reset()
        {

            // Hides the character shown since step 1_1; runs when the next step starts.
            ConversationManager.Instance.HideCharacter(false);
        }

        private void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }
    }

    public class IncreaseWorkersSequence1_4 : ITutorialSequence
    {
        /// <summary>
        /// A BlockActionTime of 2 keeps BlockInput set for two seconds after the tutorial ends.
        /// </summary>
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 2,
                    AutoContinueAfter = 0
                };
            }
        }

        public void Play()
        {
            // Stops any fallback coroutines still running from earlier steps, so none can jump to
            // another step here.
            TutorialManager.Instance.CancelSequenceAction();

            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialIncreaseWorkers", GetType().Name);

            UIManager.UnblockInputs(false, false);
            // Start and Complete are sent back to back because, once the list is cleared,
            // PlaySequence returns early and never calls this step's Reset.
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialIncreaseWorkers", GetType().Name);
            // With the list null, any later PlaySequence call logs an error and returns, so this
            // step stays CurrentSequence.
            TutorialManager.Instance.CurrentSequenceList = null;

            // Records the Workers tutorial as played. Clearing InExtendedTutorial stops
            // RevealTutorial from calling UIManager.BlockAllInput.
            PlayerPrefsManager.SetTutorialPlayed(ExtendedTutorial.Workers);
            TutorialManager.Instance.InExtendedTutorial = false;
        }

        public void Reset()
        {
        }
    }
}
