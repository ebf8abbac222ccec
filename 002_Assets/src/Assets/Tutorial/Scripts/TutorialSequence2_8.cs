/*
 * Speaks GeneralLines_Main[5] with the Idle animation and a continue marker, then waits for a
 * press on the shared press collider; Reset hides the text. TutorialSequence2_9 speaks the same
 * line index with a talking animation.
 */
namespace Assets.Tutorial.Scripts {
    public class TutorialSequence2_8 : ITutorialSequence {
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

            // Arming the press collider before speaking means the continue condition already
            // exists when the line and its continue marker appear.
            SetContinueCondition();

            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[5], "Idle", showContinueVisual: true);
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
