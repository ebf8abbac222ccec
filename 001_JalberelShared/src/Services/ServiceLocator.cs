namespace Jalberel.Shared.Services
{
    /// <summary>
    /// Holds the one service of type T that the game registers at start.
    /// </summary>
    public static class ServiceLocator<T>
    {
        public static T Service { get; set; }
    }
}
