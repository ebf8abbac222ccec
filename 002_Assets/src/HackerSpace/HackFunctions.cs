namespace HackerSpace
{
    /// <summary>
    /// The action a ChooseYourHack entry runs on its object.
    /// </summary>
    public enum HackFunctions
    {
        SetLastSiblingIndex,
        DisableGameObject,
        EnableGameObject
    }
}
