// Stands in for UnityEngine.Application: folders and platform come from EngineHost settings;
// Quit and OpenURL are logged and recorded for the host instead of acting.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        private static readonly List<string> _openedUrls = new List<string>();

        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;
        public static RuntimePlatform platform => EngineHost.Platform;

        public static bool isEditor
        {
            get
            {
                RuntimePlatform p = platform;
                return p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.OSXEditor || p == RuntimePlatform.LinuxEditor;
            }
        }

        // Host-settable; Unity reads it from the build settings.
        public static string identifier { get; set; } = "com.example.game";

        // Host side: set by Quit(); a host may clear it.
        public static bool quitRequested { get; set; }

        // Host side: every URL passed to OpenURL, oldest first.
        public static IReadOnlyList<string> openedUrls => _openedUrls;

        public static string lastOpenedUrl => _openedUrls.Count > 0 ? _openedUrls[_openedUrls.Count - 1] : null;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            _openedUrls.Add(url);
        }

        // Host side: forgets the quit request and the opened URLs.
        public static void ClearHostRecords()
        {
            quitRequested = false;
            _openedUrls.Clear();
        }
    }
}
