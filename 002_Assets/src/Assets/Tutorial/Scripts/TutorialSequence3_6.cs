/*
 * Speaks GeneralLines_Main[8] with Action_Talk and a continue marker, and continues on a press
 * through the shared press collider. Reset only reports completion and does not hide the text.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// End - Check Level Up
    /// </summary>
    public class TutorialSequence3_6 : ITutorialSequence {
        public InteractivityParameters InteractivityParameters {
            get {
                return new InteractivityParameters {
                    AnimationTime = 0f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                    ContinueOnSkip = true,
                };
            }
        }

        public void Play() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();

            // The press collider is armed before the line starts, the same order as the other
            // talking steps.
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[8], "Action_Talk", showContinueVisual: true);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
        }

        public void SetContinueCondition() {
            PressCollider.Instance.UsePressCollider();
        }
    }
}
