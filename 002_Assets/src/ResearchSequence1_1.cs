/*
 * First research tutorial step. Play reports a Start progression event under TutorialResearch,
 * sets the press-collider continue condition, reveals the guide character and triggers its waving
 * animation without speaking. Reset only reports Complete and does not hide the character.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;

public class ResearchSequence1_1 : ITutorialSequence
{
    public ResearchSequence1_1()
    { }
    #region Implementation of ITutorialSequence

    public InteractivityParameters InteractivityParameters
    {
        get
        {
            // Unlike most steps in this tutorial, this one sets AutoContinueAfter to 2 rather than
            // 0.
            return new InteractivityParameters
            {
                ContinueOnSkip = false,
                AnimationTime = 2f,
                BlockActionTime = 2f,
                AutoContinueAfter = 2f
            };
        }
    }
    
    public void Play()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialResearch", GetType().Name);
        SetContinueCondition();
        ConversationManager.Instance.RevealCharacter(false);
        ConversationManager.Instance.SetCharacterTrigger("Action_Waving");
    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);   
    }
    #endregion
    private void SetContinueCondition()
    {
        PressCollider.Instance.UsePressCollider(false);
    }
}
