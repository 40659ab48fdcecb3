// Plain stand-in for the Unity engine: SceneManagement.SceneManager and Scene (no scene files: a load only switches the active scene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        // The current scene's objects stop getting messages (at the end of the frame when called during one)
        // and the active scene takes the name asked for.
        public static void LoadScene(string sceneName) { StandIn.RequestLoad(sceneName); }

        public static Scene GetActiveScene() { return new Scene(StandIn.activeSceneName); }
    }
}
