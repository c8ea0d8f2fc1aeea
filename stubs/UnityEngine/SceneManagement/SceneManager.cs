// Stands in for UnityEngine.SceneManagement: Scene, LoadSceneMode and SceneManager. Scenes are built
// by builders the host registers with EngineHost.RegisterScene.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name)
        {
            _name = name;
        }

        public string name => _name;

        public bool isLoaded => _name != null;

        public bool IsValid() => _name != null;

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.gameObjects)
            {
                if (!go.destroyed && go.transform.parent == null && go.sceneName == _name)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a._name == b._name;
        public static bool operator !=(Scene a, Scene b) => a._name != b._name;
        public override bool Equals(object obj) => obj is Scene s && s._name == _name;
        public override int GetHashCode() => _name != null ? _name.GetHashCode() : 0;
        public override string ToString() => _name;
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";

        internal static string activeSceneName = string.Empty;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(activeSceneName);

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Loads at once when the host calls it; from inside the frame, a click or another load it
        // happens after the current step (at the end of the frame), still before the new objects' Start.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            EngineLoop.LoadScene(sceneName, mode);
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
