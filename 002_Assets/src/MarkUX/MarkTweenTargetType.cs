namespace MarkUX
{
    /// <summary>
    /// What a CustomView's transition tween acts on: the view itself, or otherwise its RectTransform.
    /// </summary>
    public enum MarkTweenTargetType
    {
        RectTransform,
        View
    }
}
