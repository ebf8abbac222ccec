// Stand-in for UnityEngine.Rendering (Unity engine): the game only imports the namespace; this enum gives it a member.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
