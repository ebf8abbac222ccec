using System.Linq;
using MarkUX.Views;

namespace Jalberel.Tests
{
    /// <summary>
    /// Taps on the markup views of the host's scene, as the player's finger does: a list item is selected in its
    /// list (which runs the list's SelectionChanged), a button runs its Click.
    /// </summary>
    public static class MarkupTaps
    {
        public static void Tap(ListItem item)
        {
            var list = item.transform.parent.GetComponent<List>();
            list.SetValue(() => list.SelectedIndex, item.ZeroBasedIndex);
        }

        /// <summary>The shop's category of that name: 2-5 the building tabs Production, Resources, Defences, Special; 6 gold.</summary>
        public static void TapShopCategory(int id)
        {
            Tap(ViewManager.Instance.Shop.Categories.GetComponentsInChildren<CustomFlowListItem>(true).First(i => i.Name == id.ToString()));
        }

        /// <summary>
        /// The row that a shop list made for an entry of ShopContentItems: in "Content" (the buildings) named by its
        /// 1-based index, in "Packages" (gold) by its product id.
        /// </summary>
        public static void TapShopRow(string list, string name)
        {
            TapRow(ViewManager.Instance.Shop, list, name);
        }

        /// <summary>The row of the view's list (its child of that name) that the list made with that Name.</summary>
        public static void TapRow(MarkUX.View view, string list, string name)
        {
            view.transform.Find(list).GetComponentsInChildren<CustomButton>(true).First(b => b.Name == name).Click.Trigger();
        }

        /// <summary>The view's button of that name.</summary>
        public static void TapButton(MarkUX.View view, string name)
        {
            view.transform.Find(name).GetComponent<CustomButton>().Click.Trigger();
        }
    }
}
