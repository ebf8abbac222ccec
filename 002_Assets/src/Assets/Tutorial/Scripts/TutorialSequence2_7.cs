/*
 * Pans the camera to the start base, passing 23f and false, and waits for the game to leave the
 * Map state, like the wait in TutorialSequence2_2. CheckForBaseView returns early while the state
 * is Map and, on the first call where it is not, cancels the pending sequence action and calls
 * PlaySequence(-1). Reset only reports completion.
 */
using DG.Tweening;

using Jalberel.Shared.Enums;

using UnityEngine;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Focus On Start Base
    /// </summary>
    public class TutorialSequence2_7 : ITutorialSequence {
        public InteractivityParameters InteractivityParameters {
            get {
                return new InteractivityParameters {
                    AnimationTime = 0f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                    ContinueOnSkip = false,
                };
            }
        }

        public void Play() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();

            World.Instance.MoveCameraToPositionAndReveal(false, TutorialInstanceMain.StartBase.X(), TutorialInstanceMain.StartBase.Y(), 23f, false);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
        }

        public void SetContinueCondition() {
            // Wait for Camera to stop moving
            TutorialManager.Instance.PerformSequenceAction(CheckForBaseView, 0.1f, 0.1f);
        }

        private void ShowItemEffects() {
            // DOScale tweens the base list to a uniform scale of 1.4 in 0.2 seconds; two Yoyo
            // loops play it out and back, so it ends at its starting scale after 0.4 seconds.
            UiUser.Instance.UiBaseList.transform.DOScale(1.4f, .2f).SetLoops(2, LoopType.Yoyo);
            AudioHandler.Instance.PlayOneShot("Notification");
        }

        private void CheckForBaseView() {
            if(JalberelGame.GameState == GameState.Map) {
                return;
            }

            // Cancel Waiting
            TutorialManager.Instance.CancelSequenceAction();

            TutorialManager.Instance.PlaySequence(-1);
        }
    }
}
