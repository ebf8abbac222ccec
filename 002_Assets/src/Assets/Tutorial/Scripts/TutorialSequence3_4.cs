/*
 * Introduces achievements. Play arms the press collider, speaks GeneralLines_Main[7] with
 * Action_Talk and reveals the achievement UI element through UiUser.ShowItems. The achievements
 * notification counter was refreshed just before, in TutorialSequence3_3's Reset. Reset hides the
 * text and reports completion.
 */
using Jalberel.Shared.Extensions;

using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Tell about Achievements
    /// </summary>
    public class TutorialSequence3_4 : ITutorialSequence {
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

            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[7], "Action_Talk", showContinueVisual: true);

            // The achievement object is wrapped in a one-element array because ShowItems takes an
            // array.
            GameObject[] achievement = { UiUser.Instance.UiAchievement };
            UiUser.ShowItems(achievement);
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
