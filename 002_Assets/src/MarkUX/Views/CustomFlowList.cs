namespace MarkUX.Views
{
    /// <summary>
    /// A flow list whose selection action carries a CustomFlowListSelectionActionData.
    /// </summary>
    public class CustomFlowList : FlowList
    {
        /// <summary>
        /// Clears the selection without firing SelectionChanged.
        /// </summary>
        public void DeselectAll()
        {
            SelectedIndex = -1;
        }

        /// <summary>
        /// SelectedIndex's change handler, found here before List's own. SelectionChanged fires only
        /// when an item holds the new index.
        /// </summary>
        private void SelectedIndexChanged()
        {
            foreach (CustomFlowListItem item in GetComponentsInChildren<CustomFlowListItem>(true))
            {
                if (item.ZeroBasedIndex == SelectedIndex)
                {
                    SelectionChanged.Trigger(new CustomFlowListSelectionActionData { FlowListItem = item });
                    return;
                }
            }
        }
    }
}
