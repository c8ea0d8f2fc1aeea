// Stands in for UnityEngine.Application: folders and platform come from EngineHost settings;
// Quit and OpenURL are logged (Quit also recorded for the host) instead of acting.
namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;
        public static RuntimePlatform platform => EngineHost.Platform;

        // Unity reads it from the build settings.
        public static string identifier => "com.example.game";

        // Host side: set by Quit().
        public static bool quitRequested { get; private set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
