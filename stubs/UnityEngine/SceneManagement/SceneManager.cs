// Stands in for UnityEngine.SceneManagement: Scene, LoadSceneMode and SceneManager. Scenes are built
// by builders the host registers with EngineHost.RegisterScene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";

        internal static string activeSceneName = string.Empty;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(activeSceneName);

        // Loads at once when the host calls it; from inside the frame, a click or another load it
        // happens after the current step (at the end of the frame), still before the new objects' Start.
        public static void LoadScene(string sceneName)
        {
            EngineLoop.LoadScene(sceneName);
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(scene, mode);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }
    }
}
