using Jalberel.Shared.Enums;
namespace Jalberel.Shared.Models.Dto
{
    /// <summary>
    /// Used for attacking
    /// </summary>
    public struct ClientRequestAttackItem
    {
        /// <summary>
        /// One entry per unit type; Count is how many of that unit are sent.
        /// </summary>
        public GameObjectId GameObjectId;
        public int Count;
    }
}
