/*
 * Has the player finish the active exploration task, or moves on by itself once the task's time
 * has run. SetContinueCondition schedules ForceContinue for one second after the task's
 * AvailableFrom time and registers a mirrored button over FinishExploreButton. Play also points a
 * UI arrow at that button. Either the tap or the timer calls PlaySequenceInvoke. Reset calls
 * CancelSequenceAction and clears arrows and mirrored buttons.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence5_1 : ITutorialSequence
    {
        private MirroredButton _savedMirroredButton;

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0 };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();

			// Reuses the ExploreButton offset preset for the finish button.
			TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Ui, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ExploreButton), ViewManager.ViewReferences["FinishExploreButton"]);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialManager.Instance.CancelSequenceAction();
            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
            // Example: with AvailableFrom at 1000 and Server.TimeStamp at 970, timeLeft is 30 and
            // the delay passed is 31. If the task is already available, timeLeft is zero or
            // negative.
            var timeLeft = ViewManager.Instance.Exploration.ActiveTask.AvailableFrom - Server.TimeStamp;
            TutorialManager.Instance.PerformSequenceAction(ForceContinue, timeLeft + 1);

            // find button			
			var buttonObject = ViewManager.ViewReferences["FinishExploreButton"];
            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.UiCanvas,
                TargetRendererObject = buttonObject,

                AppendedActions = new List<UnityAction> { ClickButton }
            };
            _savedMirroredButton = MirroredButtonsManager.CreateMirroredButton(settings);
        }

        void ClickButton()
        {
            // The type name is written in full because this file imports no MarkUX namespace.
            ViewManager.ViewReferences["FinishExploreButton"].GetComponent<global::MarkUX.Views.CustomButton>().Click.Trigger();
            TutorialManager.Instance.PlaySequenceInvoke();
        }

        private void ForceContinue()
        {
            // Runs when the timer scheduled in SetContinueCondition fires, so the tutorial
            // continues even without a tap.
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
