/*
 * Has the player tap the Radio Tower item in the shop list. SetContinueCondition finds the item's
 * background child under the Radio Tower view reference. It registers a mirrored button that uses
 * that child as the renderer and the whole entry as the button object, then adds a UI arrow at the
 * ShopButtonBig offset. On click, ClickMarkUxButton does nothing while TutorialManager.BlockInput
 * is set. Otherwise it triggers the entry's CustomButton Click event and continues. Reset clears
 * arrows and mirrored buttons.
 */
using System.Collections.Generic;
using MarkUX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MarkUX.Views;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_0 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 1, BlockActionTime = 1, AutoContinueAfter = 0, ContinueOnSkip = false};
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
			// find button			
			GameObject itemButton = ViewManager.ViewReferences["Radio Tower"].FindChild("ContentContainer/Item_BG").gameObject;	
			
            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.UiCanvas,
                TargetRendererObject = itemButton,
                TargetButtonObject = ViewManager.ViewReferences["Radio Tower"],
                AppendedActions = new List<UnityAction> { ClickMarkUxButton }
            };
            MirroredButtonsManager.CreateMirroredButton(settings);

			TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Ui, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ShopButtonBig), itemButton, true);

        }
        private void ClickMarkUxButton()
        {	    	
		    // While input is blocked the tap is dropped entirely. The tutorial does not advance,
		    // and the player has to tap again.
		    if (TutorialManager.BlockInput)
                return;
			CustomButton markUxCustomButton = ViewManager.ViewReferences["Radio Tower"].GetComponent<CustomButton>();				
		    // Raising the MarkUX Click event runs the entry's own click handling, as a real tap
		    // would.
		    markUxCustomButton.Click.Trigger();
            Debug.Log( markUxCustomButton);

			TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
