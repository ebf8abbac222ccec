/*
 * Tutorial step that switches to character 2. It advances once ConversationManager reports the
 * switch finished, which a coroutine run on TutorialManager checks.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_5 : ITutorialSequence
    {
     
        public TutorialSequence1_5()
        {
        }
   
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // AutoContinueAfter 1 is a second path forward; if the coroutine advances first,
                // PlaySequence cancels that pending timer.
                return new InteractivityParameters
                {
                    AnimationTime = 0,
                    BlockActionTime = 1,
                    AutoContinueAfter = 1,
                    ContinueOnSkip = false
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);
            SetContinueCondition();

            ConversationManager.Instance.ChangeCharacter(2, "Sequence_1");
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
        }

        public void SetContinueCondition()
        {
            TutorialManager.Instance.PerformSequenceAction(WaitForChangeComplete());
        }

        /// <summary>
        /// Waits 0.2 s before the first check, then WaitUntil tests CheckForChanged every frame.
        /// </summary>
        private IEnumerator WaitForChangeComplete()
        {
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(CheckForChanged);
            TutorialManager.Instance.PlaySequence();
        }

        private bool CheckForChanged()
        {
            if (ConversationManager.Instance.ChangingCharacter)
            {
                return false;
            }

            // Stops every coroutine on the manager, not only this one.
            TutorialManager.Instance.CancelSequenceAction();
            return true;
        }
    }
}
