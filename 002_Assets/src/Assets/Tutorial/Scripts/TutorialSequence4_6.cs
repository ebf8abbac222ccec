/*
 * Has the player tap the explore button in the NGUI bottom menu. Play stores the button in
 * targetButton at once and schedules SetContinueCondition after 1 s. That method registers a
 * mirrored button over the target and adds a manual arrow at the ExploreNgui offset. Clicking runs
 * the button's UIButton.OnClick and continues. Reset clears arrows and mirrored buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_6 : ITutorialSequence
    {
        /// <summary>
        /// Set in Play and read by SetContinueCondition and ButtonClickFunctions, so Play must run
        /// first or both see null.
        /// </summary>
        private GameObject targetButton;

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

			// find button
            targetButton = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingExplore").gameObject;
            // The target is found at once, but the mirrored button and the arrow appear only after
            // this 1 s delay.
            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 1.0f);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
			var settings = new MirroredButtonSettings
			{
				SourceCamera = ActionSourceCamera.NguiCamera,				
				TargetRendererObject = targetButton,
				AppendedActions = new List<UnityAction> { ButtonClickFunctions }
			};
			MirroredButtonsManager.CreateMirroredButton(settings);
			TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ExploreNgui));					
        }

		private void ButtonClickFunctions()
		{
            targetButton.GetComponent<UIButton>().OnClick();
			TutorialManager.Instance.PlaySequenceInvoke();
		}
	}
}
