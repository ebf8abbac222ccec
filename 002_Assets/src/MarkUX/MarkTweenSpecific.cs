namespace MarkUX
{
    /// <summary>
    /// The named tweens MarkTweener plays; none means no transition.
    /// </summary>
    public enum MarkTweenSpecific
    {
        none,
        ExplorationPinsTransitionIn,
        ExplorationPinsTransitionOut,
        SlideInViewTransitionIn,
        SlideInViewTransitionOut,
        ExplorationSliderIn,
        ExplorationSliderOut,
        GenericRotation,
        FadeIn
    }
}
