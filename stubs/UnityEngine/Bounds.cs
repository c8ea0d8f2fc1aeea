// Stands in for UnityEngine.Bounds: an axis-aligned box given by centre and size.
namespace UnityEngine
{
    public struct Bounds
    {
        private readonly Vector3 _center;

        public Bounds(Vector3 center, Vector3 size)
        {
            _center = center;
            extents = size * 0.5f;
        }

        public Vector3 size => extents * 2f;
        public Vector3 extents { get; }
        public Vector3 min => _center - extents;
        public Vector3 max => _center + extents;
    }
}
