namespace MarkUX
{
    /// <summary>
    /// The tween a CustomView plays when clicked; none plays nothing.
    /// </summary>
    public enum MarkTweenClick
    {
        none,
        PunchIn,
        PunchInIntense,
        PunchOut,
        Jump
    }
}
