/// <summary>
/// Kind of a HUD alert; picks its text colour and icon. Info is the default look.
/// </summary>
public enum HudAlertType
{
    Info,
    Success,
    Failure
}
