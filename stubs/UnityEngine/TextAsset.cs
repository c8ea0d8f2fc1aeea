// Stands in for UnityEngine.TextAsset: the text or raw bytes of a file under Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset()
            : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes, string assetName)
        {
            _bytes = bytes ?? new byte[0];
            name = assetName;
        }

        public byte[] bytes => (byte[])_bytes.Clone();

        public string text => DecodeText(_bytes);

        public override string ToString() => text;

        // UTF-8 without the byte order mark, as Unity decodes text assets.
        internal static string DecodeText(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return string.Empty;
            }
            int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, start, data.Length - start);
        }
    }
}
