/*
 * Tutorial step on the unit selector popup, where the build button moves the tutorial forward and
 * the cancel button sends it back to the soldier step. Play reports the start, shows an arrow at
 * the UnitBuildNgui offset and schedules two actions through TutorialManager. Delay1 runs at time
 * 0 and creates the mirrored build and cancel buttons. Delay2 runs at time 1.5 and unblocks input.
 * Reset reports completion, blocks input again and clears arrows and mirrored buttons.
 */
namespace Assets.Tutorial.Scripts
{
    using System.Collections.Generic;
    using GameAnalyticsSDK;
    using UnityEngine.Events;

    public class TrainUnitSequence1_6 : ITutorialSequence
    {
        #region Properties

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 1.5f,
                    AutoContinueAfter = 0f,
                };
            }
        }

        #endregion Properties

        #region Methods

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialTrainUnit", GetType().Name);

            SetContinueCondition();

            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.UnitBuildNgui));
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            // MarkUx, World and Ngui input are all blocked on the way out, and they stay blocked
            // until something unblocks them, as Delay2 does in this step.
            UIManager.BlockInput(new List<BlockInputType>() { BlockInputType.MarkUx, BlockInputType.World, BlockInputType.Ngui }, true, true);

            MirroredButtonsManager.ClearMirroredButtons();
        }

        private void SetContinueCondition()
        {
            TutorialManager.Instance.PerformSequenceAction(Delay1, 0f);

            // The 1.5 here is the same value as BlockActionTime above.
            TutorialManager.Instance.PerformSequenceAction(Delay2, 1.5f);
        }

        private void Delay1()
        {
            var buildButton = Init.Instance.UiObjectsRoot.FindChild("Unit/selectorPopup/buildButton").gameObject;
            var cancel = Init.Instance.UiObjectsRoot.FindChild("Unit/selectorPopup/cancelButton").gameObject;

            var buildButtonSettings = new MirroredButtonSettings()
            {
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = buildButton,
                AppendedActions = new List<UnityAction> { TutorialManager.Instance.PlaySequenceInvoke },
            };

            MirroredButtonsManager.CreateMirroredButton(buildButtonSettings);

            var cancelSettings = new MirroredButtonSettings()
            {
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = cancel,
                AppendedActions = new List<UnityAction> { MirroredButton2Click },
            };

            MirroredButtonsManager.CreateMirroredButton(cancelSettings);
        }

        private void Delay2()
        {
            UIManager.UnblockInputs(false, false);
        }

        private void MirroredButton2Click()
        {
            // Cancel returns to the soldier-selection step, whose index is found through a new
            // TrainUnitSequence1_4 instance.
            TutorialManager.Instance.PlaySequence(TutorialManager.Instance.GetIndexOfSequence(new TrainUnitSequence1_4()));
        }

        #endregion Methods
    }
}
