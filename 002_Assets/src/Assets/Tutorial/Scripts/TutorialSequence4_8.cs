/*
 * Play only logs a start event, because SetContinueCondition and StartPulse have empty bodies.
 * Reset logs completion, clears arrows and calls GridPlacer.ResetSelection, the counterpart of the
 * ForceSelection call in TutorialSequence4_5.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_8 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0, ContinueOnSkip = false};
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();
            StartPulse();
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            // Clears the grid selection when the step ends.
            GridPlacer.Instance.ResetSelection();
        }

        public void SetContinueCondition()
        {
        }

        private void StartPulse()
        {
        }
    }
}
