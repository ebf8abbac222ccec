// Stand-in for the PixelCrushers Dialogue System (outside Unity asset). The game's scripts only
// import the namespace PixelCrushers.DialogueSystem and call nothing in it; this one empty type keeps
// the namespace present.
namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager
    {
    }
}
