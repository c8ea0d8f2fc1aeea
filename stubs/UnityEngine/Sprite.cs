// Stands in for UnityEngine.Sprite: a rectangle of a texture; its bounds are in world units
// (pixels / pixelsPerUnit, 100 as Unity's default).
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Rect _rect;
        // In pixels from the rect's bottom-left corner.
        private Vector2 _pivot;

        // pivot is normalised (0,0 bottom-left .. 1,1 top-right), as Unity's Sprite.Create takes it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite._rect = rect;
            sprite._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.name = texture != null ? texture.name : string.Empty;
            return sprite;
        }

        public Texture2D texture { get; private set; }
        public Rect rect => _rect;
        private const float pixelsPerUnit = 100f;

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(_rect.width / pixelsPerUnit, _rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((_rect.width / 2f - _pivot.x) / pixelsPerUnit, (_rect.height / 2f - _pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
