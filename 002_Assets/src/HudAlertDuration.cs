/// <summary>
/// How long a HUD alert stays up; the value is the time in seconds.
/// </summary>
public enum HudAlertDuration
{
    Normal = 3,
    Long = 5
}
