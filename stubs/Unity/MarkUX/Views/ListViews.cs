// Stand-in for MarkUX's list views List, ListItem, FlowList, ComboBox and their selection data (outside Unity asset).
using UnityEngine;

namespace MarkUX.Views
{
    public class List : View
    {
        /// <summary>The data the list shows, one ListItem per entry.</summary>
        public object Items;

        [ChangeHandler(nameof(SelectedIndexChanged))]
        public int SelectedIndex = -1;

        /// <summary>Triggered with a ListSelectionActionData when SelectedIndex is set.</summary>
        public ViewAction SelectionChanged;

        public ListItem SelectedItem { get; private set; }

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
