// Stands in for UnityEngine.Resources (loading part): assets are files under EngineHost.ResourcesPath;
// a .txt file loads as TextAsset, a .png file as Sprite. Anything else, or a missing file, gives
// null as Unity does for a missing asset.
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(EngineHost.ResourcesPath, path);
            string assetName = Path.GetFileName(path);
            if (typeof(T) == typeof(TextAsset) && File.Exists(basePath + ".txt"))
            {
                return new TextAsset(File.ReadAllBytes(basePath + ".txt"), assetName) as T;
            }
            if (typeof(T) == typeof(Sprite) && File.Exists(basePath + ".png"))
            {
                Texture2D texture = Texture2D.FromEncoded(File.ReadAllBytes(basePath + ".png"), assetName);
                Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprite.name = assetName;
                return sprite as T;
            }
            return null;
        }
    }
}
