// Stand-in for NGUI's Localization (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>NGUI's language selection: the chosen language is kept in PlayerPrefs under "Language".</summary>
public static class Localization
{
    /// <summary>Languages of the loaded localization table; none is loaded outside Unity, so this is null.</summary>
    public static string[] knownLanguages { get; private set; }

    public static string language
    {
        get => PlayerPrefs.GetString("Language", "English");
        set => PlayerPrefs.SetString("Language", value);
    }
}
