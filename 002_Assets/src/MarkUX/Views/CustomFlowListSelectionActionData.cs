namespace MarkUX.Views
{
    /// <summary>
    /// Handed to a CustomFlowList's SelectionChanged handlers with the item that was selected.
    /// </summary>
    public class CustomFlowListSelectionActionData : ActionData
    {
        public CustomFlowListItem FlowListItem;
    }
}
