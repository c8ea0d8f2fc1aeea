// Stands in for UnityEngine.UI.Graphic: the base of UI visuals, keeping colour, material and the
// RectTransform whose sizeDelta the game reads; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        private Color _color = Color.white;
        private Material _material;
        private RectTransform _ownRectTransform;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }

        // Each graphic gets its own material on first use, so float settings stay with it.
        public virtual Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material((Shader)null) { name = "Default UI Material" };
                }
                return _material;
            }
            set => _material = value;
        }

        // The object's RectTransform; an object with a plain Transform gets one kept by this graphic.
        public RectTransform rectTransform
        {
            get
            {
                RectTransform own = transform as RectTransform;
                if (own != null)
                {
                    return own;
                }
                if (_ownRectTransform == null)
                {
                    _ownRectTransform = new RectTransform();
                }
                return _ownRectTransform;
            }
        }

        public virtual void SetNativeSize()
        {
        }
    }
}
