/// <summary>
/// Text ids for LanguageManager.getText. Any text number may be cast to TID (achievement titles
/// are), so only the named ones are listed here. Their numbers are not known from the code; they
/// take the free numbers after the highest text id used elsewhere (2951).
/// </summary>
public enum TID
{
    TID_NO_ALLIANCE = 2952,
    TID_ALERT_A_D_REPORT = 2953,
    TID_YOU_GOT_LOGGED_OUT = 2954
}
