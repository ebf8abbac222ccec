/*
 * Tutorial step that points at the finish-explore button. Play reports a Start event and schedules
 * Delay1, which adds a UI arrow and a mirrored button over the view reference named
 * FinishExploreButton. Pressing the mirrored button fires the real button's Click event and then
 * advances the tutorial. Reset reports Complete and removes the arrows and mirrored buttons.
 */
using GameAnalyticsSDK;
using MarkUX.Views;
using UnityEngine;


namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence5_2 : ITutorialSequence
    {
        public TutorialSequence5_2()
        { }

        #region Implementation of ITutorialSequence

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    AnimationTime = 0f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "Tutorial", GetType().Name);
            SetContinueCondition();
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        #endregion

        #region SequenceActions

        public void SetContinueCondition()
        {
            // Delay1 runs through PerformSequenceAction with the arguments 0.5 and 0 instead of
            // being called directly from Play.
            TutorialManager.Instance.PerformSequenceAction(Delay1, 0.5f, 0f);
        }

        private void Delay1()
        {
            var exploreButton = ViewManager.ViewReferences["FinishExploreButton"];
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Ui, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ExploreButton), ViewManager.ViewReferences["FinishExploreButton"]);

            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.UiCanvas,
                TargetRendererObject = exploreButton,
                AppendedActions = new System.Collections.Generic.List<UnityEngine.Events.UnityAction> { ClickButton }
            };

            MirroredButtonsManager.CreateMirroredButton(settings);
        }


        void ClickButton()
        {
            // The real button's Click is triggered first, and only then is the next tutorial step
            // played.
            ViewManager.ViewReferences["FinishExploreButton"].GetComponent<CustomButton>().Click.Trigger();
            TutorialManager.Instance.PlaySequenceInvoke();
        }
        #endregion
    }
}
