// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes are not written; loading a scene
// ends the current one (every root but DontDestroyOnLoad ones) at the end of the frame and builds a
// root object named after the scene carrying the game's component of that name (see EngineHost).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.ActiveScene };
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.RequestScene(sceneName, op);
            return op;
        }
    }
}
