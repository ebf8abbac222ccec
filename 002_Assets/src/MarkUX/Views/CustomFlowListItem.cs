namespace MarkUX.Views
{
    /// <summary>
    /// An item of a CustomFlowList; its Id or Name tells the handlers which entry was picked.
    /// </summary>
    public class CustomFlowListItem : FlowListItem
    {
    }
}
