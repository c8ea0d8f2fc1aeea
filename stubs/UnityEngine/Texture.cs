// Stands in for UnityEngine.Texture: an image asset with a size and no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        private int _width;
        private int _height;

        public virtual int width
        {
            get => _width;
            set => _width = value;
        }

        public virtual int height
        {
            get => _height;
            set => _height = value;
        }
    }
}
