/*
 * Describes one civilian owned by a user at a base, with its level and timestamps.
 */
namespace Jalberel.Shared.Models.Dto {
    public class ClientCivilian {
        public int Id;
        public string Name;
        public int Level;
        public int UserId;
        public int BaseId;
        public long AvailableFrom;
        public long Created;
    }
}
