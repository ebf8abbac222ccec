// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): records the scene asked for (scenes are not written).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static Scene s_Active = new Scene("main", 0);

        public static int sceneCount => 1;

        public static Scene GetActiveScene() => s_Active;

        /// <summary>Records the scene as the active one; no scene content is loaded or unloaded.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Active = new Scene(sceneName, s_Active.buildIndex + 1);
            Debug.Log("SceneManager.LoadScene: " + sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }

        internal static void Reset()
        {
            s_Active = new Scene("main", 0);
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
