/// <summary>
/// The icon a map tile (BaseInteraction) shows.
/// </summary>
public enum BaseIconType
{
    EmptyIcon,
    AllianceIcon,
    ZombieIcon,
    OilIcon,
    FoodIcon,
    GoldIcon,
    MoneyIcon
}
