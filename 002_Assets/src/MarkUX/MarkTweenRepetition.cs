namespace MarkUX
{
    /// <summary>
    /// Whether a transition tween plays once or loops forever.
    /// </summary>
    public enum MarkTweenRepetition
    {
        PlayOnce,
        Looping
    }
}
