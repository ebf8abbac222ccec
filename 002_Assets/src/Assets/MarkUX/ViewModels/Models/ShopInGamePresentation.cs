/*
 * Subclass of ShopItemPresentation with no members of its own.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    public class ShopInGamePresentation : ShopItemPresentation
    {
    }
}
