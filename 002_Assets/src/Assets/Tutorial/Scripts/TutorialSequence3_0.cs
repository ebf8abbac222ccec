/*
 * Opens the change-player-name view and covers its input field and confirm button with mirrored
 * buttons on the UI canvas. A tap on the first mirror focuses the real input field; a tap on the
 * second fires the real confirm button's Click event. Neither appended action calls
 * PlaySequenceInvoke, so these taps do not advance the tutorial directly. Reset clears the
 * mirrored buttons.
 */
using MarkUX.Views;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using InputField = UnityEngine.UI.InputField;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Change Player Name
    /// </summary>
    public class TutorialSequence3_0 : ITutorialSequence {
        public InteractivityParameters InteractivityParameters {
            get {
                return new InteractivityParameters {
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                    ContinueOnSkip = true
                };
            }
        }

        public void Play() {
            // SetContinueCondition runs before SwitchView, so both ViewReferences entries must
            // already be registered when Play starts, not only once the view is shown.
            SetContinueCondition();

            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);
            ViewManager.Instance.SwitchView(ViewType.ChangePlayerName);
        }

        private void ClickConfirmName() {
            // Passes null as the Click argument, the same way TutorialSequence2_5 triggers its
            // button.
            ViewManager.ViewReferences["ChangePlayerNameButton"].GetComponent<CustomButton>().Click.Trigger(null);
        }

        private void FocusInputField() {
            // ActivateInputField gives the Unity InputField keyboard focus, which on mobile
            // platforms also opens the on-screen keyboard.
            ViewManager.ViewReferences["ChangePlayerNameInput"].GetComponent<InputField>().ActivateInputField();
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition() {
            // Create Mirrored Button for Continue Condition
            MirroredButtonSettings mbSetting = new MirroredButtonSettings {
                SourceCamera = ActionSourceCamera.UiCanvas,
                TargetRendererObject = ViewManager.ViewReferences["ChangePlayerNameInput"],
                AppendedActions = new System.Collections.Generic.List<UnityAction> {
                    FocusInputField
                }
            };

            MirroredButtonsManager.CreateMirroredButton(mbSetting);

            // Create Mirrored Button for Continue Condition
            MirroredButtonSettings mbSetting2 = new MirroredButtonSettings {
                SourceCamera = ActionSourceCamera.UiCanvas,
                TargetRendererObject = ViewManager.ViewReferences["ChangePlayerNameButton"],
                AppendedActions = new System.Collections.Generic.List<UnityAction> {
                    ClickConfirmName
                }
            };

            MirroredButtonsManager.CreateMirroredButton(mbSetting2);
        }
    }
}
