/*
 * Closing research step that finishes entirely inside Play. It reports Start and Complete back to
 * back, unblocks input, records the research tutorial as played and leaves the extended tutorial.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;

public class ResearchSequence1_9 : ITutorialSequence
{
    public ResearchSequence1_9()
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
        UIManager.UnblockInputs();
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);

        TutorialTriggerConditions.SetTutorialPlayed(ExtendedTutorial.Research);

        TutorialManager.Instance.InExtendedTutorial = false;
    }

    public void Reset()
    {
        // Reset sends another Complete event for this step, in addition to the one Play already
        // sent.
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);    
    }
    #endregion

}
