/*
 * Handles confirming a building move. Play logs a start event and schedules SetContinueCondition
 * after 0.5 s. It also looks up the registered TutorialSequence4_3 instance and writes it to two
 * info log lines. SetContinueCondition puts a mirrored button over the Apply object under the
 * building confirm container, using the world camera. AdjustPositions then lifts that newest
 * button by half its height. Clicking runs Apply's BuildingMoveActionClick and continues.
 * ButtonClickFunctions2 does the same for Cancel but sends the tutorial to the TutorialSequence3_7
 * index instead.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_1 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0, ContinueOnSkip = false };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 0.5f);
			
			// The result is cast to TutorialSequence4_3, so the lookup must return that type or
			// the cast throws InvalidCastException.
			TutorialSequence4_3 sequence = (TutorialSequence4_3)TutorialManager.Instance.GetSequenceFromTypeString(new TutorialSequence4_3());

			Debugger.Info("#Tutorial# Get Sequence: " + sequence + "", Debugger.LogCategory.None);
			Debugger.Info("#Tutorial# Get Sequence Type: " + sequence.GetType() + "", Debugger.LogCategory.None);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
            // The leading slash makes GameObject.Find match only a root object named Container, so
            // the path is fixed from the scene root.
            var obj = GameObject.Find("/Container/BuildingContainer/Confirm/Apply");
            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.WorldCamera,
                TargetRendererObject = obj,
                AppendedActions = new List<UnityAction> { ButtonClickFunctions }
            };
            MirroredButtonsManager.CreateMirroredButton(settings);
			
			AdjustPositions();
        }
		
		private void AdjustPositions()
		{
			// Takes the last entry of MirroredButtons, which relies on CreateMirroredButton having
			// just appended the button built above.
			RectTransform mirroredButtonRect = MirroredButtonsManager.MirroredButtons[MirroredButtonsManager.MirroredButtons.Count - 1].GetComponent<RectTransform>();
            // Example: a rect 80 units tall moves 40 units up in anchored space, and x stays the
            // same.
            float height = mirroredButtonRect.rect.height * 0.5f;
            mirroredButtonRect.anchoredPosition = new Vector2(mirroredButtonRect.anchoredPosition.x, mirroredButtonRect.anchoredPosition.y + height);
		}

        public void ButtonClickFunctions()
        {
            GameObject.Find("/Container/BuildingContainer/Confirm/Apply").GetComponent<BuildingMoveActionClick>().OnClick();

            TutorialManager.Instance.PlaySequenceInvoke();
        }

        public void ButtonClickFunctions2()
        {
            GameObject.Find("/Container/BuildingContainer/Confirm/Cancel").GetComponent<BuildingMoveActionClick>().OnClick();
            // Instead of advancing, this sends the tutorial to the index returned for a new
            // TutorialSequence3_7, the shop-icon step.
            TutorialManager.Instance.PlaySequence(TutorialManager.Instance.GetIndexOfSequence(new TutorialSequence3_7()));
        }
    }
}
