/// <summary>
/// Queue ids for ScheduleManager, which takes them as ints. 2 is the exploration queue, which
/// ExplorationManager passes as a plain number.
/// </summary>
public enum ScheduleType
{
    Research = 0
}
