// Stand-in for MarkUX's ViewSwitcher (outside Unity asset): shows one of its child views and hides the others.
using System.Collections.Generic;
using UnityEngine;

namespace MarkUX.Views
{
    public class ViewSwitcher : ContentView
    {
        public View ActiveView { get; private set; }

        /// <summary>The views on the switcher's direct child GameObjects, in hierarchy order.</summary>
        public List<View> ChildViews
        {
            get
            {
                var views = new List<View>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    View v = transform.GetChild(i).GetComponent<View>();
                    if (v != null) views.Add(v);
                }
                return views;
            }
        }

        public void SwitchTo(View view, bool animate = true)
        {
            foreach (View child in ChildViews)
            {
                if (child != view) child.Deactivate(animate);
            }
            if (view != null) view.Activate(animate);
            ActiveView = view;
        }

        /// <summary>Switches to the child view whose Id (or GameObject name) is the given id.</summary>
        public void SwitchTo(string id, bool animate = true)
        {
            foreach (View child in ChildViews)
            {
                if (child.Id == id || (string.IsNullOrEmpty(child.Id) && child.name == id))
                {
                    SwitchTo(child, animate);
                    return;
                }
            }
            Debug.LogError("[MarkUX] ViewSwitcher " + name + " has no view with id " + id + ".");
        }

        public void SwitchTo(int index, bool animate = true)
        {
            List<View> views = ChildViews;
            if (index < 0 || index >= views.Count)
            {
                Debug.LogError("[MarkUX] ViewSwitcher " + name + " has no view at index " + index + ".");
                return;
            }
            SwitchTo(views[index], animate);
        }
    }
}
