// Stand-in for MarkUX's list views List, ListItem, FlowList, ComboBox and their selection data (outside Unity asset); a list makes an item view for each bound entry.
using System.Reflection;
using UnityEngine;

namespace MarkUX.Views
{
    public class List : View
    {
        /// <summary>The data the list shows, one ListItem per entry.</summary>
        public object Items;

        /// <summary>The item view the list's XML declares (saved hidden): UpdateItems makes a copy of it for each entry.</summary>
        public GameObject ItemTemplate;

        /// <summary>
        /// The item view's attributes that the XML binds to its entry: "Component.field = {#Item.Path}" (a field of
        /// the entry), "{#Index}" (its 1-based position), or a method name for an action (Click="OnSelectionChanged",
        /// run on the view the XML belongs to).
        /// </summary>
        public string[] ItemBindings = new string[0];

        private readonly System.Collections.Generic.List<GameObject> _madeItems = new System.Collections.Generic.List<GameObject>();

        [ChangeHandler(nameof(SelectedIndexChanged))]
        public int SelectedIndex = -1;

        /// <summary>Triggered with a ListSelectionActionData when SelectedIndex is set.</summary>
        public ViewAction SelectionChanged;

        public ListItem SelectedItem { get; private set; }

        /// <summary>The items the XML declares in the list itself are numbered in their order; the item template is no entry.</summary>
        public override void Initialize()
        {
            int index = 0;
            foreach (Transform child in transform)
            {
                ListItem item = child.GetComponent<ListItem>();
                if (item != null) item.ZeroBasedIndex = child.gameObject == ItemTemplate ? -1 : index++;
            }
        }

        /// <summary>Makes the item views again, one for each entry of Items, as the list does when its Items binding changes.</summary>
        public void UpdateItems()
        {
            if (ItemTemplate == null) return;
            foreach (GameObject made in _madeItems)
            {
                if (made != null) DestroyImmediate(made);
            }
            _madeItems.Clear();
            if (!(Items is System.Collections.IEnumerable entries)) return;
            int index = 0;
            foreach (object entry in entries)
            {
                GameObject go = Instantiate(ItemTemplate, transform);
                go.name = ItemTemplate.name + index;
                ListItem listItem = go.GetComponent<ListItem>();
                if (listItem != null)
                {
                    listItem.Item = entry;
                    listItem.ZeroBasedIndex = index;
                }
                foreach (string binding in ItemBindings)
                {
                    Bind(go, binding, entry, index);
                }
                _madeItems.Add(go);
                go.SetActive(true);
                go.GetComponent<View>().InitializeViews();
                index++;
            }
        }

        private static void Bind(GameObject go, string binding, object entry, int index)
        {
            int eq = binding.IndexOf('=');
            string[] target = binding.Substring(0, eq).Trim().Split('.');
            string value = binding.Substring(eq + 1).Trim();
            Component component = System.Array.Find(go.GetComponents<Component>(), c => IsNamed(c.GetType(), target[0]));
            FieldInfo field = component.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.Instance);
            if (field.FieldType == typeof(ViewAction))
            {
                var action = new ViewAction((View)component);
                field.SetValue(component, action);
                action.AddHandler(value);
                return;
            }
            object bound = value == "{#Index}" ? (object)(index + 1) : entry;
            if (value.StartsWith("{#Item.", System.StringComparison.Ordinal))
            {
                foreach (string name in value.Substring(7).TrimEnd('}').Split('.'))
                {
                    // The entry's own member first (a field its class hides with "new").
                    MemberInfo member = null;
                    for (System.Type t = bound.GetType(); member == null; t = t.BaseType)
                    {
                        member = (MemberInfo)t.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                            ?? t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    }
                    bound = member is FieldInfo f ? f.GetValue(bound) : ((PropertyInfo)member).GetValue(bound, null);
                }
            }
            field.SetValue(component, ViewFieldPath.ConvertTo(bound, field.FieldType, field.Name));
        }

        private static bool IsNamed(System.Type type, string name)
        {
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                if (t.Name == name) return true;
            }
            return false;
        }

        private void SelectedIndexChanged()
        {
            SelectedItem = null;
            foreach (ListItem item in GetComponentsInChildren<ListItem>(true))
            {
                if (item.ZeroBasedIndex == SelectedIndex)
                {
                    SelectedItem = item;
                    break;
                }
            }
            SelectionChanged.Trigger(new ListSelectionActionData { List = this, ListItem = SelectedItem });
        }
    }

    public class ListItem : ContentView
    {
        /// <summary>The data entry this item shows.</summary>
        public object Item;
        public int ZeroBasedIndex;
    }

    public class ListSelectionActionData : ActionData
    {
        public List List;
        public ListItem ListItem;
    }

    /// <summary>A list whose items flow left to right and wrap.</summary>
    public class FlowList : List
    {
    }

    public class FlowListItem : ListItem
    {
    }

    public class ComboBoxList : List
    {
    }

    public class ComboBox : View
    {
        private ComboBoxList _list;

        /// <summary>The drop-down list; made as a child view the first time it is asked for if none is set.</summary>
        public ComboBoxList ComboBoxList
        {
            get
            {
                if (_list == null)
                {
                    var go = new GameObject("ComboBoxList");
                    go.transform.SetParent(transform, false);
                    _list = go.AddComponent<ComboBoxList>();
                }
                return _list;
            }
            set { _list = value; }
        }
    }
}
