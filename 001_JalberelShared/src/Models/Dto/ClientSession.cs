/*
 * Holds a session hash, the user it belongs to, and whether it is new.
 */
namespace Jalberel.Shared.Models.Dto {
    public class ClientSession {
        public string Hash;
        public int UserId;
        public bool IsNew;
    }
}
