// Stand-in for TextMesh Pro's TextMeshPro (outside Unity asset): only what the game's scripts call.
namespace TMPro
{
    /// <summary>A TMP text drawn in the world by a mesh renderer, ordered by sortingOrder.</summary>
    [UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
    }
}
