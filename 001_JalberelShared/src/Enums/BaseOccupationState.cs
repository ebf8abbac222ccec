/*
 * Occupied takes the implicit value 1, following None at 0.
 */
namespace Jalberel.Shared.Enums 
{
    public enum BaseOccupationState
    {
        None = 0,
        Occupied
    }
}
