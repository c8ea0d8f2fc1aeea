// Stands in for UnityEngine.ImageConversion: LoadImage sets a texture's size from PNG/JPEG bytes.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return tex.LoadEncoded(data);
        }

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            return tex.LoadEncoded(data);
        }
    }
}
