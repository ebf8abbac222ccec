// Stand-in for the Facebook SDK for Unity (outside Unity asset): only what the game's scripts call.
// Nobody is ever signed in, so logging out has nothing to undo.
namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogOut()
        {
        }
    }
}
