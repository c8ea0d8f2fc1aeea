// Stands in for UnityEngine.Texture2D: a 2D texture that keeps only its size; image bytes set the
// size read from their PNG header.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Sets the size from PNG bytes (the IHDR chunk); unreadable data leaves Unity's 8x8 error texture.
        internal bool LoadEncoded(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47
                && data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                if (w > 0 && h > 0)
                {
                    width = w;
                    height = h;
                    return true;
                }
            }
            width = 8;
            height = 8;
            return false;
        }

        internal static Texture2D FromEncoded(byte[] data, string textureName)
        {
            Texture2D tex = new Texture2D(8, 8);
            tex.LoadEncoded(data);
            tex.name = textureName;
            return tex;
        }
    }
}
