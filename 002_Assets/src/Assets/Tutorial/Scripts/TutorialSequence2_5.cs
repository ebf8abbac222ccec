
/*
 * Guides the player to the conquer-abandoned-base button. Play puts a UI-canvas arrow on the view
 * registered as "ConquerAbandonedBase", hides the conversation character and text, and after 0.4
 * seconds creates a mirrored button whose only appended action advances the tutorial. The mirrored
 * button covers the view registered as "ConquerAbandonedBaseButton", a different key from the
 * arrow's target, with the world camera as its source. Reset clears arrows and mirrored buttons.
 */
using MarkUX.Views;

using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Click on Conquer Abandoned Base Button
    /// </summary>
    public class TutorialSequence2_5 : ITutorialSequence {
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

            // Add Arrow to Button
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.UiCanvas, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.StrategyMenu), ViewManager.ViewReferences["ConquerAbandonedBase"]);
            ConversationManager.Instance.HideCharacter();
            ConversationManager.Instance.HideText();

            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 0.4f);
        }

        private void ClickAnim() {
            // Fires the button's Click event directly with a null argument, with no player input
            // involved.
            ViewManager.ViewReferences["ConquerAbandonedBase"].GetComponent<CustomButton>().Click.Trigger(null);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition() {
            // Create Mirrored Button for Continue Condition
            MirroredButtonSettings mbSetting = new MirroredButtonSettings {
                SourceCamera = ActionSourceCamera.WorldCamera,
                TargetRendererObject = ViewManager.ViewReferences["ConquerAbandonedBaseButton"],
                AppendedActions = new System.Collections.Generic.List<UnityAction> {
                    TutorialManager.Instance.PlaySequenceInvoke
                }
            };

            // PlaySequenceInvoke is the only appended action, so a tap on the mirror calls nothing
            // else from this class before the next sequence starts.
            MirroredButtonsManager.CreateMirroredButton(mbSetting);
        }
    }
}
