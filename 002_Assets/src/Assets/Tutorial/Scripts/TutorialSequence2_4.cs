/*
 * Points the player at their start base and waits for a tap on it. Play adds a world-space arrow
 * next to the base's interaction object and, after a 0.5 second delay, SetContinueCondition places
 * a mirrored button over that same object using the world camera. Tapping it runs
 * ButtonClickFunctions, which triggers the base's own click handling and then advances the
 * tutorial. Reset removes both the arrow and the mirrored button.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Click on Player Base
    /// </summary>
    public class TutorialSequence2_4 : ITutorialSequence {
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

            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.World, new Vector3(-2, 2, 0), TutorialInstanceMain.StartBase.BaseInteractionInstance.gameObject, false, 1f);

            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 0.5f);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        private void SetContinueCondition() {
            // Create Mirrored Button for Continue Condition
            MirroredButtonSettings mbSetting = new MirroredButtonSettings {
                SourceCamera = ActionSourceCamera.WorldCamera,
                TargetRendererObject = TutorialInstanceMain.StartBase.BaseInteractionInstance.gameObject,
                AppendedActions = new System.Collections.Generic.List<UnityAction> {
                    ButtonClickFunctions
                }
            };

            MirroredButtonsManager.CreateMirroredButton(mbSetting);
        }

        /// <summary>
        /// OnClick runs before PlaySequenceInvoke, so the base's click handling has already run by
        /// the time the next sequence starts.
        /// </summary>
        private void ButtonClickFunctions() {
            TutorialInstanceMain.StartBase.BaseInteractionInstance.OnClick();

            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
