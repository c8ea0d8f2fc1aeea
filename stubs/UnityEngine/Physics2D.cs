// Stands in for Unity's 2D physics queries: Physics2D.Raycast, RaycastHit2D, Collider2D and
// BoxCollider2D. Colliders are axis-aligned boxes (no rotation); the frame loop raises
// OnTriggerEnter2D/OnTriggerExit2D from their overlaps.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // size scaled by the object's world scale, around its world position.
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y), 0f);
                return new Bounds(transform.position, s);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }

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
                if (c is Collider2D col && col.isActiveAndEnabled && Contains(col.bounds, origin))
                {
                    return new RaycastHit2D { collider = col };
                }
            }
            return default(RaycastHit2D);
        }

        private static bool Contains(Bounds b, Vector2 point)
        {
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }
}
