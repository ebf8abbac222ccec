/// <summary>
/// Who occupies a base, as seen by the player: themselves, their alliance, an enemy or zombies.
/// </summary>
public enum BaseOccupier
{
    None = 0,
    You,
    Alliance,
    Enemy,
    Zombie
}
