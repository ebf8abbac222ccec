/*
 * Introduces player power. Play arms the press collider, reveals the badge UI and the character,
 * and speaks GeneralLines_Main[6] with Action_AngryTalk. It then records the main tutorial as
 * played in player prefs, recalculates player power and refreshes the power display. Reset hides
 * the character.
 */
using DG.Tweening;

using UnityEngine;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Tell about Player Power
    /// </summary>
    public class TutorialSequence3_1 : ITutorialSequence {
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
        /// <summary>
        /// Field initializers run when the sequence object is constructed, so UiUser.Instance and
        /// its UiBadge must already exist at that point, not only when Play runs.
        /// </summary>
        private readonly GameObject[] badge = { UiUser.Instance.UiBadge };

        public void Play() {
           AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();

            UiUser.ShowItems(badge);

            ConversationManager.Instance.RevealCharacter();
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[6], "Action_AngryTalk", showContinueVisual: true);
            PlayerPrefsManager.SetTutorialPlayed(ExtendedTutorial.Main);

            // Power is recalculated before UpdateUiPower so the display reads the new value.
            PowerManager.CalculatePlayerPower();
            UiUser.Instance.UpdateUiPower();
        }

        private void ShowItemEffects() {
            UiUser.Instance.UiBadge.transform.DOScale(1.4f, .2f).SetLoops(2, LoopType.Yoyo);
            AudioHandler.Instance.PlayOneShot("Notification");
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            ConversationManager.Instance.HideCharacter();
        }

        public void SetContinueCondition() {
            PressCollider.Instance.UsePressCollider();
        }
    }
}
