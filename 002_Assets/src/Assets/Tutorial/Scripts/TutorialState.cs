namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// State field of TutorialManager; it is only held there, no member is read yet.
    /// </summary>
    public enum TutorialState
    {
    }
}
