// Stands in for UnityEngine.SpriteRenderer: keeps the sprite, colour and enabled state; draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        private Material _material;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // Each renderer gets its own material on first use, as Renderer.material does.
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material((Shader)null) { name = "Sprites-Default (Instance)" };
                }
                return _material;
            }
            set => _material = value;
        }
    }
}
