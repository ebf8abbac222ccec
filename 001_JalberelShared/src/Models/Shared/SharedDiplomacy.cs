namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// An alliance's relations with other alliances, as the server sends them with the alliance.
    /// </summary>
    public class SharedDiplomacy {
    }
}
