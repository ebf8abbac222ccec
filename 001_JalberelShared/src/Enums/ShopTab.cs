/*
 * Shop tabs numbered 0 to 5, with None set apart at 100.
 */
namespace Jalberel.Shared.Enums
{
    public enum ShopTab
    {
        Packages = 0,
        Production = 1,
        Resources = 2,
        Defences = 3,
        Special = 4,
        Decorations = 5,
        None = 100
    }
}
