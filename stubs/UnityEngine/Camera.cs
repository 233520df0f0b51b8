// Stand-in for Unity's Camera: kept settings plus real orthographic/perspective projection between world, viewport and screen points.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public bool orthographic;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public RenderTexture targetTexture;
        public TransparencySortMode transparencySortMode;
        public Matrix4x4 projectionMatrix = Matrix4x4.identity;
        float fixedAspect;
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

        public int pixelWidth { get { return (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width); } }
        public int pixelHeight { get { return (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height); } }
        public float aspect
        {
            get { return fixedAspect > 0 ? fixedAspect : pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1; }
            set { fixedAspect = value; }
        }
        public void ResetProjectionMatrix() { projectionMatrix = Matrix4x4.identity; }
        public void ResetWorldToCameraMatrix() { }

        // Half the height of the view at `depth` along the camera's forward axis.
        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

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

        float ScreenX { get { return rect.x * (targetTexture != null ? targetTexture.width : Screen.width); } }
        float ScreenY { get { return rect.y * (targetTexture != null ? targetTexture.height : Screen.height); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(ScreenX + v.x * pixelWidth, ScreenY + v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3((position.x - ScreenX) / pixelWidth, (position.y - ScreenY) / pixelHeight, position.z));
        }
    }
}
