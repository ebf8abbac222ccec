namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// A product of the app store and the resources it gives.
    /// </summary>
    public class SharedStoreItem {
        public string Id;
        public SharedResource[] SharedResources;
    }
}
