/*
 * Points the player at the Special button inside the open shop view and waits for a tap. Play logs
 * a start event and passes SetContinueCondition to the tutorial manager with a 0.5 s delay, so the
 * button lookup runs later rather than at once. The mirrored button's callback opens the special
 * section and then continues the tutorial. Reset clears arrows and mirrored buttons.
 */
using System.Collections.Generic;
using MarkUX;
using MarkUX.ViewModel;
using MarkUX.Views;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence3_8 : ITutorialSequence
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

            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 0.5f, 0);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {			
			// The Special entry must already be in ViewReferences when this delayed call runs,
			// because it is indexed without a key check.
			GameObject buttonObject = ViewManager.ViewReferences["Special"];	    	
			
		    TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Ui, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ShopButton), buttonObject);			

            // UiCanvas is the source camera here, unlike the NguiCamera used for the shop icon in
            // TutorialSequence3_7.
            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.UiCanvas,
                TargetRendererObject = buttonObject,
                AppendedActions = new List<UnityAction> { ClickMarkUxButton }
            };
            MirroredButtonsManager.CreateMirroredButton(settings);
        }

        private void ClickMarkUxButton()
        {
            // The special section is opened before PlaySequenceInvoke is called.
            ViewManager.Instance.Shop.OpenSpecial();
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
