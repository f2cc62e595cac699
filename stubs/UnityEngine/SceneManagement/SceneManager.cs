// Stand-in for Unity's SceneManager: Engine loads the scene at the end of the frame through the
// host's scene builder.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Engine.UnloadScene(sceneName);
        }
    }
}
