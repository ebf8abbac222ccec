/*
 * Research step that waits for the research view to load before moving on. Play reports Start and
 * hands the WaitForResearchLoad coroutine to the tutorial manager. The coroutine pauses 0.2
 * seconds, yields until the Begin Research view reference exists and is not null, then calls
 * PlaySequence(-1). Reset only reports Complete.
 */
using System.Collections;
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;
using UnityEngine;

public class ResearchSequence1_6 : ITutorialSequence
{
    public ResearchSequence1_6()
    { }

    #region Implementation of ITutorialSequence

    public InteractivityParameters InteractivityParameters
    {
        get
        {
            return new InteractivityParameters
            {
                AnimationTime = 1f,
                BlockActionTime = 1f,
                AutoContinueAfter = 0f
            };
        }
    }

    public void Play()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialResearch", GetType().Name);
        SetContinueCondition();

    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);
    }

    #endregion
    public void SetContinueCondition()
    {
        TutorialManager.Instance.PerformSequenceAction(WaitForResearchLoad());
    }

    IEnumerator WaitForResearchLoad()
    {
        yield return new WaitForSeconds(0.2f);
        yield return new WaitUntil(CheckForResearchLoaded);

        TutorialManager.Instance.PlaySequence(-1);
    }

    bool CheckForResearchLoaded()
    {
        // The key is checked before indexing, so a view that has not registered yet simply reports
        // not loaded.
        if (!ViewManager.ViewReferences.ContainsKey("Begin Research")) return false;
        if (ViewManager.ViewReferences["Begin Research"] == null) return false;
        return true;
    }
}
