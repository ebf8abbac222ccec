/// <summary>
/// What the search view lists. The search type buttons are named by these numbers ("0", "1",
/// "2").
/// </summary>
public enum SearchType
{
    User = 0,
    Base = 1,
    Alliance = 2
}
