/*
 * Shows the welcome advice line GeneralLines_Main[3] with the Idle animation and a continue
 * marker, and continues on a press through the shared PressCollider. SetContinueCondition runs
 * before the line is spoken, so the press condition exists when the text appears; Reset hides the
 * text and reports completion.
 */
using Jalberel.Shared.Enums;

using UnityEngine;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Welcome Advice
    /// </summary>
    public class TutorialSequence2_3 : ITutorialSequence {
        public InteractivityParameters InteractivityParameters {
            get {
                return new InteractivityParameters {
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                    ContinueOnSkip = true,
                };
            }
        }

        public void Play() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();

            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[3], "Idle", showContinueVisual: true);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            ConversationManager.Instance.HideText();
        }

        public void SetContinueCondition() {
            PressCollider.Instance.UsePressCollider();
        }
    }
}
