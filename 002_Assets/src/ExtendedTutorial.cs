/// <summary>
/// The tutorials; each one's name is its PlayerPrefs key once played, and all are walked in
/// declaration order by TutorialTriggerConditions.GetCompletedTutorials.
/// </summary>
public enum ExtendedTutorial
{
    Main,
    TrainUnits,
    Research,
    Workers
}
