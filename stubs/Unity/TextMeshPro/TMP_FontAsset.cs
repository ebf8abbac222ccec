// Stand-in for TextMesh Pro's TMP_FontAsset (outside Unity asset): only what the game's scripts call.
using UnityEngine;

namespace TMPro
{
    /// <summary>A font asset, loaded by name through Resources; the game only swaps it by its name.</summary>
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
