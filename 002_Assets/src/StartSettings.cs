/*
 * Static start options: server host, login identity and development flag.
 */
using Jalberel.Shared.Enums;

public class StartSettings
{
    public static AzureHost Host = AzureHost.None;
    public static bool ShouldUseDevelopmentSettings;
    public static string LoginUnique;
}
