// Stands in for UnityEngine.Camera: an orthographic camera looking along +z; Camera.main is the first
// enabled camera on an active object tagged "MainCamera". Screen maths use the host's screen size.
namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera that never rotates, unlike Unity's, whose screen conversions follow
    /// the camera's rotation and its perspective or orthographic projection.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                foreach (Component c in EngineLoop.components)
                {
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public int pixelWidth => (int)System.Math.Round(Screen.width * rect.width);
        public int pixelHeight => (int)System.Math.Round(Screen.height * rect.height);

        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // Screen pixels (from the bottom-left of the screen) to world; world z = camera z + screen z.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float u = pixelWidth > 0 ? (position.x - rect.x * Screen.width) / pixelWidth : 0.5f;
            float v = pixelHeight > 0 ? (position.y - rect.y * Screen.height) / pixelHeight : 0.5f;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(cam.x + (u * 2f - 1f) * halfWidth, cam.y + (v * 2f - 1f) * halfHeight, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            float u = halfWidth != 0f ? ((position.x - cam.x) / halfWidth + 1f) / 2f : 0.5f;
            float v = halfHeight != 0f ? ((position.y - cam.y) / halfHeight + 1f) / 2f : 0.5f;
            return new Vector3(rect.x * Screen.width + u * pixelWidth, rect.y * Screen.height + v * pixelHeight, position.z - cam.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            // The ray always points along world +z, whereas Unity aims it along the camera's view.
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }
    }
}
