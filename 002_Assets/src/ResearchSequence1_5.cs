using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;

public class ResearchSequence1_5 : ITutorialSequence
{
    public ResearchSequence1_5()
    { }


    #region Implementation of ITutorialSequence

    public InteractivityParameters InteractivityParameters
    {
        get
        {
            // AutoContinueAfter is 4 here, while the other research steps use 0 or 2.
            return new InteractivityParameters
            {
                AnimationTime = 1.5f,
                BlockActionTime = 1f,
                AutoContinueAfter = 4f
            };
        }
    }

    public void Play()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialResearch", GetType().Name);

        SetContinueCondition();
        ConversationManager.Instance.RevealCharacter(false);
        ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Research[0], "Action_AngryTalk", false, true);
    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);

        AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
        ConversationManager.Instance.HideCharacter(false);
    }
    #endregion

    #region SequenceActions

    private void SetContinueCondition()
    {
        PressCollider.Instance.UsePressCollider(false);
    }
    #endregion
}
