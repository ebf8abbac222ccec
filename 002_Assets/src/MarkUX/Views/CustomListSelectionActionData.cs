namespace MarkUX.Views
{
    /// <summary>
    /// Handed to an UnsortedList's SelectionChanged handlers; ListItem is null when the selection
    /// was cleared.
    /// </summary>
    public class CustomListSelectionActionData : ListSelectionActionData
    {
    }
}
