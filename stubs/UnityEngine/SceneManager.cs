// Plain stand-in for the Unity engine: SceneManagement.SceneManager and Scene (no scene files: a load only switches the active scene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;
        private readonly int index;

        internal Scene(string name, int buildIndex)
        {
            sceneName = name;
            index = buildIndex;
        }

        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
    }

    public static class SceneManager
    {
        // The current scene's objects stop getting messages (at the end of the frame when called during one)
        // and the active scene takes the name asked for.
        public static void LoadScene(string sceneName) { StandIn.RequestLoad(sceneName); }

        public static Scene GetActiveScene() { return new Scene(StandIn.activeSceneName, StandIn.activeSceneBuildIndex); }
    }
}
