/*
 * Tutorial step that points at the building-train button and waits for the player to press it.
 * Play reports the start, hands SetContinueCondition to TutorialManager with a time of 0 and shows
 * an arrow. The mirrored button built in SetContinueCondition forwards the press to the real
 * button and then advances the tutorial. Reset reports completion and clears the arrow and the
 * mirrored buttons.
 */
namespace Assets.Tutorial.Scripts
{
    using System.Collections.Generic;
    using GameAnalyticsSDK;
    using UnityEngine.Events;

    public class TrainUnitSequence1_3 : ITutorialSequence
    {
        #region Properties

        /// <summary>
        /// A new object is built on every read, so changes a caller makes to it do not carry over
        /// to the next read.
        /// </summary>
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                };
            }
        }

        #endregion Properties

        #region Methods

        public void Play()
        {
            // Analytics receives the class name, here TrainUnitSequence1_3, as the step id; Reset
            // sends the matching Complete event.
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialTrainUnit", GetType().Name);

            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 0f);

            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ExploreNgui), null, false, 0f);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        private void SetContinueCondition()
        {
            // The path must match the hierarchy under UiObjectsRoot; the chained .gameObject
            // access throws if FindChild returns null.
            var buildingTrain = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingTrain").gameObject;
            
            var buildingTrainButtonSettings = new MirroredButtonSettings()
            {
                RunNguiButton = true,
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = buildingTrain,
                AppendedActions = new List<UnityAction> { MirroredButtonClick },
            };

            MirroredButtonsManager.CreateMirroredButton(buildingTrainButtonSettings);
        }

        private void MirroredButtonClick()
        {
            var buildingTrain = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingTrain").gameObject;

            // The real button's click runs first, so its screen opens before TutorialManager moves
            // to the next step.
            buildingTrain.GetComponent<UIButton>().OnClick();

            TutorialManager.Instance.PlaySequenceInvoke();
        }

        #endregion Methods
    }
}
