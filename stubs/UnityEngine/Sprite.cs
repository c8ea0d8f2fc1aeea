// Stands in for UnityEngine.Sprite: a rectangle of a texture; its bounds are in world units
// (pixels / pixelsPerUnit, 100 by default as in Unity).
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        // pivot is normalised (0,0 bottom-left .. 1,1 top-right), as Unity's Sprite.Create takes it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite sprite = new Sprite();
            sprite._texture = texture;
            sprite._rect = rect;
            sprite._pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite._pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
            sprite.name = texture != null ? texture.name : string.Empty;
            return sprite;
        }

        public Texture2D texture => _texture;
        public Rect rect => _rect;
        // In pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot => _pivot;
        public float pixelsPerUnit => _pixelsPerUnit;

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0f);
                Vector3 center = new Vector3((_rect.width / 2f - _pivot.x) / _pixelsPerUnit, (_rect.height / 2f - _pivot.y) / _pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
