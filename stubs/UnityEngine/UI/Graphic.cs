// Stands in for UnityEngine.UI.Graphic: the base of UI visuals, keeping colour, material and the
// RectTransform whose sizeDelta the game reads; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        private Material _material;
        private RectTransform _rectTransform;

        public Color color { get; set; } = Color.white;

        // Each graphic gets its own material on first use, so float settings stay with it.
        public Material material => _material ??= new Material(null);

        // Objects have plain Transforms here, so each graphic keeps its own RectTransform.
        public RectTransform rectTransform => _rectTransform ??= new RectTransform();
    }
}
