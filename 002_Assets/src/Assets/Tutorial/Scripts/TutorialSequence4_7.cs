/*
 * Needs no input: it waits until the exploration view shows pins and then moves the tutorial on.
 * Play hands the WaitForChangeComplete coroutine to the tutorial manager. The coroutine sleeps 0.2
 * s, then checks CheckIfTasksLoaded once per frame through WaitUntil before calling
 * PlaySequence(-1). Reset only logs completion.
 */
using System.Collections;
using MarkUX;
using MarkUX.ViewModel;
using MarkUX.Views;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_7 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0 };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
        }

        public void SetContinueCondition()
        {
            TutorialManager.Instance.PerformSequenceAction(WaitForChangeComplete());
        }

        IEnumerator WaitForChangeComplete()
        {
			yield return new WaitForSeconds(0.2f);
			yield return new WaitUntil(CheckIfTasksLoaded);
			TutorialManager.Instance.PlaySequence(-1);
        }

		bool CheckIfTasksLoaded()
		{
			// ExplorationManager.Instance and its ExplorationView must exist for as long as the
			// polling runs, since the check repeats every frame until it passes.
			if(ExplorationManager.Instance.ExplorationView.HasVisiblePins == false)
			{
				return false;
			}
			return true;
		}
    }
}
