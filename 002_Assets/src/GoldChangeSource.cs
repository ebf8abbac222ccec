/// <summary>
/// Why the player's gold changed. Sent by name (ToString) as the analytics resource event type.
/// </summary>
public enum GoldChangeSource
{
    None = 0,
    Unit,
    Building,
    Admin,
    Purchase
}
