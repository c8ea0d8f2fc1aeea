// Host side of the Unity stand-in (no Unity counterpart): settings, the frame step in simulated
// time, scene and prefab builders, placeholders for serialized references, clicks and logging.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        private const float FrameTime = 1f / 30f;

        private static string _persistentDataPath;
        private static string _streamingAssetsPath;
        private static string _resourcesPath;
        private static string _webFolder;
        private static bool _webFolderSet;
        private static RuntimePlatform? _platform;
        private static int? _screenWidth;
        private static int? _screenHeight;
        private static float? _clipLength;
        private static Vector2? _blankSpriteSize;

        // UNITY_PERSISTENT_DATA_PATH, default <working folder>/PersistentData.
        public static string PersistentDataPath
        {
            get => _persistentDataPath ??= Env("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
            set => _persistentDataPath = value;
        }

        // UNITY_STREAMING_ASSETS_PATH, default <working folder>/StreamingAssets.
        public static string StreamingAssetsPath
        {
            get => _streamingAssetsPath ??= Env("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
            set => _streamingAssetsPath = value;
        }

        // UNITY_RESOURCES_PATH, default Resources beside the program.
        public static string ResourcesPath
        {
            get => _resourcesPath ??= Env("UNITY_RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set => _resourcesPath = value;
        }

        // UNITY_WEB_FOLDER, default none (http(s) requests then fail).
        public static string WebFolder
        {
            get
            {
                if (!_webFolderSet)
                {
                    _webFolder = Env("UNITY_WEB_FOLDER");
                    _webFolderSet = true;
                }
                return _webFolder;
            }
            set
            {
                _webFolder = value;
                _webFolderSet = true;
            }
        }

        // UNITY_PLATFORM, default WindowsEditor.
        public static RuntimePlatform Platform
        {
            get
            {
                if (!_platform.HasValue)
                {
                    string env = Env("UNITY_PLATFORM");
                    _platform = env != null && Enum.TryParse(env, true, out RuntimePlatform p) ? p : RuntimePlatform.WindowsEditor;
                }
                return _platform.Value;
            }
            set => _platform = value;
        }

        // UNITY_SCREEN_WIDTH, default 1920.
        public static int ScreenWidth
        {
            get => _screenWidth ??= EnvInt("UNITY_SCREEN_WIDTH", 1920);
            set => _screenWidth = value;
        }

        // UNITY_SCREEN_HEIGHT, default 1080.
        public static int ScreenHeight
        {
            get => _screenHeight ??= EnvInt("UNITY_SCREEN_HEIGHT", 1080);
            set => _screenHeight = value;
        }

        // UNITY_CLIP_SECONDS, default 3: the length the host gives video clips.
        public static float ClipLength
        {
            get
            {
                if (!_clipLength.HasValue)
                {
                    string env = Env("UNITY_CLIP_SECONDS");
                    _clipLength = env != null && float.TryParse(env, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 3f;
                }
                return _clipLength.Value;
            }
        }

        // UNITY_SPRITE_SIZE "w,h" in pixels, default 100,100: the size of blank sprites and textures.
        public static Vector2 BlankSpriteSize
        {
            get
            {
                if (!_blankSpriteSize.HasValue)
                {
                    Vector2 size = new Vector2(100f, 100f);
                    string env = Env("UNITY_SPRITE_SIZE");
                    if (env != null)
                    {
                        string[] parts = env.Split(',');
                        if (parts.Length == 2
                            && float.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float w)
                            && float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float h))
                        {
                            size = new Vector2(w, h);
                        }
                    }
                    _blankSpriteSize = size;
                }
                return _blankSpriteSize.Value;
            }
        }

        // Every line Debug prints, as printed ("Warning: " / "Error: " prefixes included).
        public static event Action<string> Logged;

        // One frame: Time, Input, Starts, Update, invokes, coroutines, triggers, LateUpdate,
        // Behaviour updates, end-of-frame coroutines, destruction, deferred scene loads.
        public static void Frame()
        {
            EngineLoop.Frame(FrameTime);
        }

        public static void RunFor(float seconds, float deltaTime = FrameTime)
        {
            int frames = Math.Max(0, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Frame(deltaTime);
            }
        }

        // Runs frames until condition() is true (checked before each frame) or maxSeconds of simulated
        // time have passed; returns whether the condition became true.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double elapsed = 0;
            while (true)
            {
                if (condition())
                {
                    return true;
                }
                if (elapsed >= maxSeconds - 1e-6)
                {
                    return false;
                }
                Frame();
                elapsed += FrameTime;
            }
        }

        // The builder SceneManager.LoadScene(name) runs; objects it creates belong to that scene.
        public static void RegisterScene(string name, Action build)
        {
            EngineLoop.sceneBuilders[name] = build;
        }

        // A builder for an asset-bundle prefab; the objects it makes are assets (outside any scene,
        // no callbacks) until instantiated.
        public static void RegisterPrefab(string assetName, Func<GameObject> build)
        {
            EngineLoop.prefabBuilders[assetName] = build;
            EngineLoop.prefabCache.Remove(assetName);
        }

        // Gives each null public or [SerializeField] GameObject/component field of the component a
        // child object named after the field, and fills that one's fields the same way, one level deep.
        public static void FillPlaceholders(Component component)
        {
            EngineLoop.FillPlaceholders(component, 0);
        }

        // Pointer down, up and click on the target through ExecuteEvents, at its screen position.
        public static void Click(GameObject target)
        {
            EngineLoop.Click(target);
        }

        // Destroys every object at once (no callbacks) and clears scenes, builders, prefabs, invokes,
        // coroutines, sceneLoaded handlers, time and input. Settings stay.
        public static void Reset()
        {
            EngineLoop.Reset();
        }

        internal static void RaiseLogged(string line)
        {
            try
            {
                Logged?.Invoke(line);
            }
            catch (Exception)
            {
                // A listener's failure must not break the game's logging.
            }
        }

        private static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private static int EnvInt(string name, int fallback)
        {
            string env = Env(name);
            return env != null && int.TryParse(env, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : fallback;
        }
    }
}
