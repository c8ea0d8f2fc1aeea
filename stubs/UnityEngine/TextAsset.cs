// Stands in for UnityEngine.TextAsset: the text of a file under Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes, string assetName)
        {
            _bytes = bytes;
            name = assetName;
        }

        // UTF-8 without the byte order mark, as Unity decodes text assets.
        public string text
        {
            get
            {
                int start = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, start, _bytes.Length - start);
            }
        }
    }
}
