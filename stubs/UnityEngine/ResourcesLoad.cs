// Stands in for UnityEngine.Resources (loading part): assets are files under EngineHost.ResourcesPath;
// text files load as TextAsset, PNG/JPEG files as Sprite or Texture2D. Anything else, or a
// missing file, gives null as Unity does for a missing asset.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string root = EngineHost.ResourcesPath;
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(path) || systemTypeInstance == null)
            {
                return null;
            }
            string basePath = Path.Combine(root, path.Replace('\\', '/').TrimStart('/'));
            string assetName = Path.GetFileName(path);

            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FirstExisting(basePath, TextExtensions);
                if (file != null)
                {
                    return new TextAsset(File.ReadAllBytes(file), assetName);
                }
            }
            bool wantsSprite = systemTypeInstance.IsAssignableFrom(typeof(Sprite));
            bool wantsTexture = systemTypeInstance.IsAssignableFrom(typeof(Texture2D));
            if (wantsSprite || wantsTexture)
            {
                string file = FirstExisting(basePath, ImageExtensions);
                if (file != null)
                {
                    Texture2D texture = Texture2D.FromEncoded(File.ReadAllBytes(file), assetName);
                    // A plain Load without a type gives the texture, as Unity's first asset of an image.
                    if (wantsTexture)
                    {
                        return texture;
                    }
                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprite.name = assetName;
                    return sprite;
                }
            }
            return null;
        }

        private static string FirstExisting(string basePath, string[] extensions)
        {
            foreach (string extension in extensions)
            {
                string file = basePath + extension;
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }
    }
}
