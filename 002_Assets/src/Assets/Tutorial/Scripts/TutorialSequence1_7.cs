/*
 * Tutorial step run on the map. It damages every building of the large base, unlocks zoom and
 * shows the zoom hint, then polls every 0.1 s and advances once the game state leaves Map. Reset
 * locks zoom again and hides the hint.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_7 : ITutorialSequence
    {
        public TutorialSequence1_7()
        {
        }
     
        public InteractivityParameters InteractivityParameters { 
            get {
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

            TutorialUtilityVisualAids.ShowFingerZoom(true);
            TutorialInstanceMain.Instance.DamageAllBuildings(TutorialInstanceMain.LargeBase);
            Scrolling.Instance.LockZoom = false;
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
            Scrolling.Instance.LockZoom = true;
            TutorialUtilityVisualAids.HideFingerZoom();
        }

        public void SetContinueCondition()
        {
            TutorialManager.Instance.PerformSequenceAction(CheckForBaseEntered, 0.1f, 0.1f);
        }

        private void CheckForBaseEntered()
        {
            if (JalberelGame.GameState == GameState.Map)
            {
                return; 
            }

            // Stopping coroutines before PlaySequence ends this poll without touching any
            // coroutine that the next step's Play starts.
            TutorialManager.Instance.CancelSequenceAction();
            TutorialManager.Instance.PlaySequence();
        }
    }
}
