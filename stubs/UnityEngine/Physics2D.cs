// Stands in for Unity's 2D physics queries: Physics2D.Raycast, RaycastHit2D, Collider2D and
// BoxCollider2D. Colliders are axis-aligned boxes (no rotation); the frame loop raises
// OnTriggerEnter2D/OnTriggerExit2D from their overlaps.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; } = Vector2.zero;

        public abstract Bounds bounds { get; }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            Vector3 min = b.min;
            Vector3 max = b.max;
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds;
            Bounds b = other.bounds;
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // size and offset scaled by the object's world scale, around its world position.
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 p = transform.position;
                Vector2 o = offset;
                Vector3 center = new Vector3(p.x + o.x * scale.x, p.y + o.y * scale.y, p.z);
                Vector3 s = new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y), 0f);
                return new Bounds(center, s);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }

        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // The ray is treated as a point (an orthographic camera looks straight along z): the first
        // enabled collider on an active object that contains the origin, in creation order.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (Component c in EngineLoop.components.ToArray())
            {
                if (c is Collider2D col && col.isActiveAndEnabled && col.OverlapPoint(origin))
                {
                    return new RaycastHit2D { collider = col, point = origin, distance = 0f };
                }
            }
            return default(RaycastHit2D);
        }
    }
}
