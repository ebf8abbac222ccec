namespace Jalberel.Shared.Enums
{
    /// <summary>
    /// Enum for the azure host
    /// </summary>
    public enum AzureHost
    {
        /// <summary>
        /// None is set to -1 so the default zero value stands for the production host instead.
        /// </summary>
        None = -1,
        ServiceFabricProduction = 0,
        ServiceFabricDevelop = 1,
        ServiceFabricLocal = 2,
        ServiceFabricLocalHttps = 3,
        Caldatia = 4
    }
}
