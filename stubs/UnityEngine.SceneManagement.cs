// Stand-in for UnityEngine.SceneManagement: scene loading through the stand-in's frame loop; not Unity's code.

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Done on the next frame, when the loader registered with EngineLoop.RegisterScene runs.
        /// An unregistered scene is logged and answers null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineLoop.LoadScene(sceneName);
        }
    }
}
