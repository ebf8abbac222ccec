// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a scene's name and index.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null;

        public bool IsValid() => name != null;
    }
}
