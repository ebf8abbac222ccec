namespace MarkUX.Views
{
    /// <summary>
    /// A list item that can be told to refresh itself after its Item changed.
    /// </summary>
    public class CustomListItem : ListItem
    {
        /// <summary>
        /// Lays this item and the views below it out again from their current field values.
        /// </summary>
        public void UpdateView()
        {
            UpdateViews();
        }
    }
}
