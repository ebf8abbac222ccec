/*
 * Needs no player input: it waits until the shop view has registered a non-null Radio Tower entry
 * and then moves the tutorial on. Play logs a start event and hands the WaitForShopLoad coroutine
 * to the tutorial manager. Reset only logs completion, because this step adds no arrows or
 * buttons.
 */
using System.Collections;
using MarkUX;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence3_9 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 2, AutoContinueAfter = 0, ContinueOnSkip = false };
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
            TutorialManager.Instance.PerformSequenceAction(WaitForShopLoad());
        }

        IEnumerator WaitForShopLoad()
        {
			// Waits 0.2 s first. WaitUntil then calls CheckForShopLoaded once per frame until it
			// returns true.
			yield return new WaitForSeconds(0.2f);
			yield return new WaitUntil(CheckForShopLoaded);
			// The -1 argument is the same one TutorialSequence4_7 passes after its own wait.
			TutorialManager.Instance.PlaySequence(-1);
        }

		bool CheckForShopLoaded()
		{
			// A missing key and a null entry both count as not loaded. Checking the key first
			// keeps the indexer from running on an absent entry.
			if(ViewManager.ViewReferences.ContainsKey("Radio Tower") == false)
			{
				return false;
			}
			if(ViewManager.ViewReferences["Radio Tower"] == null)
			{
				return false;
			}
			return true;
		}
    }
}
