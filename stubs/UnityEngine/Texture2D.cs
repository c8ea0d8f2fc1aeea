// Stands in for UnityEngine.Texture2D: a 2D texture that keeps only its size; image bytes set the
// size read from their PNG or JPEG header.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Sets the size from encoded image bytes; unreadable data leaves Unity's 8x8 error texture.
        internal bool LoadEncoded(byte[] data)
        {
            if (ImageHeader.TryReadSize(data, out int w, out int h))
            {
                width = w;
                height = h;
                return true;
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

    // Reads the pixel size from a PNG (IHDR chunk) or JPEG (SOF segment) header.
    internal static class ImageHeader
    {
        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null)
            {
                return false;
            }
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47
                && data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return width > 0 && height > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int pos = 2;
                while (pos + 3 < data.Length)
                {
                    if (data[pos] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = data[pos + 1];
                    if (marker == 0xFF)
                    {
                        pos++;
                        continue;
                    }
                    if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
                    {
                        pos += 2;
                        continue;
                    }
                    int length = (data[pos + 2] << 8) | data[pos + 3];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame && pos + 8 < data.Length)
                    {
                        height = (data[pos + 5] << 8) | data[pos + 6];
                        width = (data[pos + 7] << 8) | data[pos + 8];
                        return width > 0 && height > 0;
                    }
                    pos += 2 + length;
                }
            }
            return false;
        }
    }
}
