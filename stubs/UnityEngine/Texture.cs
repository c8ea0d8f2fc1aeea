// Stands in for UnityEngine.Texture: an image asset with a size and no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }

        public int height { get; internal set; }
    }
}
