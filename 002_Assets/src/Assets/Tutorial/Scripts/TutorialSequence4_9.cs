/*
 * Has the player tap the MarkUX explore button, which is registered as ExploreButton in
 * ViewManager.ViewReferences. Play registers a mirrored button over it on the UI canvas and adds a
 * UI arrow at the ExploreButton offset. Clicking triggers the real CustomButton's Click event and
 * continues the tutorial. Reset clears arrows and mirrored buttons.
 */
using System.Collections.Generic;
using MarkUX.Views;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_9 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0, ContinueOnSkip = false};
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);
			
			Debugger.Info("#Tutorial# Tutorial Play: TutorialSequence4_9  ", Debugger.LogCategory.None);

            SetContinueCondition();

            // The arrow is attached to the same view reference the mirrored button covers, so
            // ExploreButton must be registered before Play runs.
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Ui, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ExploreButton), ViewManager.ViewReferences["ExploreButton"]);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
            GameObject obj = ViewManager.ViewReferences["ExploreButton"];

            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.UiCanvas,
                TargetRendererObject = obj,
                AppendedActions = new List<UnityAction> { ClickButton }
            };
            MirroredButtonsManager.CreateMirroredButton(settings);
        }

        void ClickButton()
        {
            // The reference is looked up again at click time, so it must still be registered and
            // must carry a CustomButton.
            ViewManager.ViewReferences["ExploreButton"].GetComponent<CustomButton>().Click.Trigger();
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
