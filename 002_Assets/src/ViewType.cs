/// <summary>
/// The MarkUX views ViewManager.SwitchView can show. None closes back to the manager itself.
/// </summary>
public enum ViewType
{
    None = 0,
    Research,
    ChangeBaseName,
    ChangePlayerName,
    Messages,
    Exploration,
    Achievements,
    Shop,
    Highscore,
    AttackConfirmation
}
