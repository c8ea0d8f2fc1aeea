// Stands in for UnityEngine.ImageConversion: LoadImage sets a texture's size from PNG bytes.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return tex.LoadEncoded(data);
        }
    }
}
