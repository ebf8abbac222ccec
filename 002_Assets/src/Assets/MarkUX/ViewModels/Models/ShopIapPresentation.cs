/*
 * Shop item whose string Type field hides the inherited GameObjectId Type.
 */
namespace Assets.MarkUX.ViewModels.Models
{
    using System;

    public class ShopIapPresentation : ShopItemPresentation
    {
        public new string Type;
    }
}
