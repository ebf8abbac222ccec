namespace MarkUX.Views
{
    using System.Collections.Generic;

    /// <summary>
    /// A list that shows its items in the order given and is selected by item.
    /// </summary>
    public class UnsortedList : List
    {
        /// <summary>
        /// List's Items, read by index and enumerated; null when it holds no list of objects.
        /// </summary>
        public new IReadOnlyList<object> Items
        {
            get { return base.Items as IReadOnlyList<object>; }
            set { base.Items = value; }
        }

        /// <summary>
        /// Selects the given list item, or the list item showing the given entry; with no match the
        /// selection is cleared. SelectionChanged fires only when triggerAction is true.
        /// </summary>
        public void SelectItem(object item, bool triggerAction)
        {
            ListItem listItem = item as ListItem;
            if (listItem == null && item != null)
            {
                listItem = Find(p => Equals(p.Item, item));
            }

            SelectedIndex = listItem != null ? listItem.ZeroBasedIndex : -1;

            if (triggerAction)
            {
                SelectionChanged.Trigger(new CustomListSelectionActionData { List = this, ListItem = listItem });
            }
        }

        /// <summary>
        /// SelectedIndex's change handler, found here before List's own, so the action carries a
        /// CustomListSelectionActionData.
        /// </summary>
        private void SelectedIndexChanged()
        {
            SelectItem(Find(p => p.ZeroBasedIndex == SelectedIndex), true);
        }

        private ListItem Find(System.Predicate<ListItem> match)
        {
            foreach (ListItem listItem in GetComponentsInChildren<ListItem>(true))
            {
                if (match(listItem))
                {
                    return listItem;
                }
            }

            return null;
        }
    }
}
