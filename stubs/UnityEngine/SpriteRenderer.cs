// Stands in for UnityEngine.SpriteRenderer: keeps the sprite and colour; draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
