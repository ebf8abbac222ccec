/*
 * Speaks GeneralLines_Main[5] with the Action_Talk animation, queues the character's exit with a
 * 3f argument and reveals the UI base list through UiUser.ShowItems, continuing on a press. Reset
 * hides both the text and the character.
 */
using Assets.Script.Game.Managers;

using UnityEngine;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Overview
    /// </summary>
    public class TutorialSequence2_9 : ITutorialSequence {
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

            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[5], "Action_Talk", showContinueVisual: true);
            ConversationManager.Instance.QueueExitAction(3f);

            // ShowItems takes an array, so the single base-list object is wrapped in a one-element
            // array.
            GameObject[] baseList = { UiUser.Instance.UiBaseList };
            UiUser.ShowItems(baseList);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            ConversationManager.Instance.HideText();
            ConversationManager.Instance.HideCharacter();
        }

        public void SetContinueCondition() {
            PressCollider.Instance.UsePressCollider();
        }
    }
}
