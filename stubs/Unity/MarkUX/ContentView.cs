// Stand-in for MarkUX's ContentView and ViewPresenter (outside Unity asset).
namespace MarkUX
{
    /// <summary>A view that holds other views as its content.</summary>
    public class ContentView : View
    {
    }

    /// <summary>The root of a MarkUX view tree in a scene: when it wakes, it initializes every view below it.</summary>
    public class ViewPresenter : View
    {
        private void Awake()
        {
            InitializeViews();
        }

        /// <summary>Once every view is awake, the views are laid out again, as the first frame shows them.</summary>
        private void Start()
        {
            UpdateViews();
        }
    }
}
