// Stand-in for Unity's Camera: kept settings plus real perspective projection between world, viewport and screen points.
namespace UnityEngine
{
    public enum TransparencySortMode { Perspective = 1 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public Color backgroundColor;
        public TransparencySortMode transparencySortMode;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        static readonly System.Collections.Generic.List<Camera> all = new System.Collections.Generic.List<Camera>();
        public Camera() { all.Add(this); }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Physics2D.Live(all, c => c.enabled && c.gameObject.live))
                    if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }
        /// <summary>
        /// Unity rebuilds the projection from the field of view and clip planes here, but this stub
        /// sets identity. None of the conversions below read projectionMatrix.
        /// </summary>
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
        /// <summary>
        /// Empty here, while Unity makes the view matrix follow the Transform again.
        /// </summary>
        public void ResetWorldToCameraMatrix() { }

        // Half the height of the view at `depth` along the camera's forward axis.
        float HalfHeight(float depth) { return depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(p.z);
            if (h == 0) h = 1e-6f;
            return new Vector3(0.5f + p.x / (2 * h * aspect), 0.5f + p.y / (2 * h), p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 p = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }
}
