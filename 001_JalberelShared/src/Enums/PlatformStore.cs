/*
 * Purchase stores; GooglePlay is 0, so an unset value reads as GooglePlay.
 */
namespace Jalberel.Shared.Enums
{
    public enum PlatformStore
    {
        GooglePlay = 0,
        AppStore = 1,
    }
}
