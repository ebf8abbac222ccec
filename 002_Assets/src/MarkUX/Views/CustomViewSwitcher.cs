using UnityEngine;

namespace MarkUX.Views
{
    /// <summary>
    /// The game's view switcher; it switches views as ViewSwitcher does, and an animated switch plays the
    /// screen's in-transition on the root Animation (ViewManager.CloseView plays the out-transition there), whose
    /// events run ViewManager's transition callbacks.
    /// </summary>
    public class CustomViewSwitcher : ViewSwitcher
    {
        public new void SwitchTo(View view, bool animate = true)
        {
            base.SwitchTo(view, animate);

            if (animate)
            {
                var transition = transform.root.GetComponent<Animation>();
                transition.clip = transition.GetClip("ScreenTransitionIn");
                transition.Play();
            }
        }
    }
}
