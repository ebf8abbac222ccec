/*
 * Tutorial step that switches back to character 0 in the idle pose. It advances once the switch
 * has finished, using a coroutine on TutorialManager.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_8 : ITutorialSequence
    {

        public TutorialSequence1_8()
        {
        }
     
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    AnimationTime = 0,
                    BlockActionTime = 1,
                    AutoContinueAfter = 0,
                    ContinueOnSkip = false
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);
            SetContinueCondition();

            ConversationManager.Instance.ChangeCharacter(0, "Idle");
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
        }

        public void SetContinueCondition()
        {
            TutorialManager.Instance.PerformSequenceAction(WaitForChangeComplete());
        }

        private IEnumerator WaitForChangeComplete()
        {
            // Waits 0.2 s, then polls ChangingCharacter every frame.
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(CheckForChanged);
            TutorialManager.Instance.PlaySequence();
            // This runs after the next step's Play, so it also stops any coroutine that Play
            // started on the manager. The following step must not rely on one.
            TutorialManager.Instance.CancelSequenceAction();
        }

        private bool CheckForChanged()
        {
            if (ConversationManager.Instance.ChangingCharacter)
            {
                return false;
            }

            return true;
        }
    }
}
