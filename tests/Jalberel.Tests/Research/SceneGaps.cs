using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.MarkUX.ViewModels;
using MarkUX;
using UnityEngine;

namespace Jalberel.Tests.Research
{
    /// <summary>
    /// What the main scene holds in Unity but the host's scene (stubs/UnityPlayer/SceneSpec.cs) does not
    /// build yet, added only where it is missing: the child views a MarkUX view's XML creates for its fields.
    /// </summary>
    internal static class SceneGaps
    {
        /// <summary>
        /// ViewManager.SwitchView, then frames until the screen's in-transition has ended (its end runs the
        /// view's SetData and Setup).
        /// </summary>
        public static void OpenView(ViewType type)
        {
            ViewManager.Instance.SwitchView(type);
            StartedGame.RunFrames(15);
        }

        /// <summary>Binds a list view's Items to a list the view holds, as Items="{...}" in the view's XML does.</summary>
        public static void BindItems(MarkUX.Views.UnsortedList list, Func<IEnumerable> items)
        {
            list.Items = new BoundItems(items);
        }

        private sealed class BoundItems : IReadOnlyList<object>
        {
            private readonly Func<IEnumerable> _items;
            public BoundItems(Func<IEnumerable> items) { _items = items; }
            private List<object> Current => _items().Cast<object>().ToList();
            public object this[int index] => Current[index];
            public int Count => Current.Count;
            public IEnumerator<object> GetEnumerator() => Current.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>A child view for each null view field of the view, named by the field, as MarkUX makes them from the view's XML.</summary>
        public static void AddChildViews(View view)
        {
            foreach (var field in view.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!typeof(View).IsAssignableFrom(field.FieldType) || field.GetValue(view) != null) continue;
                var go = new GameObject(field.Name);
                go.transform.SetParent(view.transform);
                var child = (View)go.AddComponent(field.FieldType);
                child.Id = field.Name;
                field.SetValue(view, child);
            }
        }
    }
}
