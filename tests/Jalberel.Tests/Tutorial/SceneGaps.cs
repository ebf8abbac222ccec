using System;
using UnityEngine;

namespace Jalberel.Tests.Tutorial
{
    /// <summary>
    /// The markup views the tutorial reaches (MarkUX makes them from the views' XML, which the stand-in scene does
    /// not read). Each is added only where missing.
    /// </summary>
    internal static class SceneGaps
    {
        /// <summary>The object at the scene path (made, with its parents, where missing), with the components added where missing.</summary>
        internal static GameObject Ensure(string path, params Type[] components)
        {
            var names = path.Split('/');
            var current = GameObject.Find(names[0]);
            if (current == null) current = new GameObject(names[0]);
            for (int i = 1; i < names.Length; i++)
            {
                var child = current.transform.Find(names[i]);
                if (child == null)
                {
                    var made = new GameObject(names[i]);
                    made.transform.SetParent(current.transform, false);
                    child = made.transform;
                }
                current = child.gameObject;
            }
            foreach (var type in components)
            {
                if (current.GetComponent(type) == null) current.AddComponent(type);
            }
            return current;
        }

        /// <summary>Views the markup registers by SaveKey (CustomView.UpdateLayout).</summary>
        internal static void FillMarkupViews()
        {
            EnsureViewReference("ConquerAbandonedBase", "MarkUX/ViewManager/BaseInfoPopup/ConquerAbandonedBase");
            EnsureViewReference("ConquerAbandonedBaseButton", "MarkUX/ViewManager/BaseInfoPopup/ConquerAbandonedBase/Button");
            var nameView = ViewManager.Instance.ChangePlayerName;
            var namePath = "MarkUX/ViewManager/Switcher/ChangePlayerName/";
            EnsureViewReference("ChangePlayerNameInput", namePath + "Input", null, null, typeof(MarkUX.Views.InputField), typeof(UnityEngine.UI.InputField));
            EnsureViewReference("ChangePlayerNameButton", namePath + "ConfirmButton", nameView, "ButtonClick");
            EnsureViewReference("Special", "MarkUX/ViewManager/Switcher/Shop/Categories/Special");
            // The exploration view's explore button (also its finish-now button while a task runs), whose Click runs
            // ClickExploreButtonSwitch.
            var exploration = ViewManager.Instance.Exploration;
            EnsureViewReference("ExploreButton", "MarkUX/ViewManager/Switcher/Exploration/ExploreButtonEnabled", exploration, "ClickExploreButtonSwitch");
            EnsureViewReference("FinishExploreButton", "MarkUX/ViewManager/Switcher/Exploration/SpeedUpButton", exploration, "ClickExploreButtonSwitch");
        }

        /// <summary>
        /// The shop's item views, as the markup's list makes one for each entry of ShopContentItems: a CustomButton
        /// named by its 1-based index, registered under the item's name, whose Click runs ShopView.OnSelectionChanged,
        /// with its ContentContainer/Item_BG.
        /// </summary>
        internal static void FillShopItems()
        {
            var shop = ViewManager.Instance.Shop;
            for (int i = 0; i < shop.ShopContentItems.Count; i++)
            {
                var name = shop.ShopContentItems[i].Name;
                var item = EnsureViewReference(name, "MarkUX/ViewManager/Switcher/Shop/Content/" + name, shop, "OnSelectionChanged");
                item.GetComponent<MarkUX.Views.CustomButton>().Name = (i + 1).ToString();
                Ensure("MarkUX/ViewManager/Switcher/Shop/Content/" + name + "/ContentContainer/Item_BG", typeof(RectTransform));
            }
        }

        /// <summary>
        /// A markup view registered under its SaveKey, where no view registered one: a CustomButton whose Click
        /// runs the method of the target (as Click="Method" in the markup), or the given components.
        /// </summary>
        internal static GameObject EnsureViewReference(string key, string path, object target = null, string click = null, params Type[] components)
        {
            GameObject found;
            if (ViewManager.ViewReferences.TryGetValue(key, out found) && found != null) return found;
            var view = Ensure(path, components.Length > 0 ? components : new[] { typeof(MarkUX.Views.CustomButton) });
            var button = view.GetComponent<MarkUX.Views.CustomButton>();
            if (button != null && button.Click == null) button.Click = new MarkUX.ViewAction(button);
            if (click != null) button.Click.AddHandler(target, click);
            ViewManager.ViewReferences[key] = view;
            return view;
        }
    }
}
