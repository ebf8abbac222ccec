// Stand-in for MarkUX namespaces the game's scripts import without calling anything in them (outside Unity asset).
namespace MarkUX.Extentions
{
    /// <summary>Holds no member the game calls; it makes the namespace exist for the game's using lines.</summary>
    public static class MarkUXExtentions
    {
    }
}

namespace MarkUX.ViewModel
{
    /// <summary>Holds no member the game calls; it makes the namespace exist for the game's using lines.</summary>
    public static class ViewModelNamespace
    {
    }
}

namespace MarkUX.UnityProject
{
    /// <summary>Holds no member the game calls; it makes the namespace exist for the game's using lines.</summary>
    public static class UnityProjectNamespace
    {
    }
}
