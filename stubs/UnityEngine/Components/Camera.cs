// Stand-in for UnityEngine.Camera (no rendering): viewport, projection and ray maths only.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        Matrix4x4 customProjection;
        bool custom;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        float W { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float H { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * W, rect.y * H, rect.width * W, rect.height * H); }
            set { rect = new Rect(value.x / W, value.y / H, value.width / W, value.height / H); }
        }

        public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

        public Matrix4x4 projectionMatrix
        {
            get { return custom ? customProjection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { customProjection = value; custom = true; }
        }

        public void ResetProjectionMatrix() { custom = false; }

        // View space is right-handed (looks down -z) as in Unity; the transform's scale is ignored.
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint(p), n = projectionMatrix.MultiplyPoint(v);
            return new Vector3(n.x * 0.5f + 0.5f, n.y * 0.5f + 0.5f, -v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        // The point of the viewport position on the near (ndcZ -1) or far (ndcZ 1) plane, in view space.
        Vector3 Unproject(Vector3 v, float ndcZ) { return projectionMatrix.inverse.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, ndcZ)); }

        /// <summary>v.z is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 n = Unproject(v, -1);
            return worldToCameraMatrix.inverse.MultiplyPoint(n * (v.z / -n.z));
        }

        public Ray ViewportPointToRay(Vector3 v)
        {
            Matrix4x4 toWorld = worldToCameraMatrix.inverse;
            Vector3 a = toWorld.MultiplyPoint(Unproject(v, -1)), b = toWorld.MultiplyPoint(Unproject(v, 1));
            return new Ray(a, b - a);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Rect r = pixelRect;
            return ViewportPointToRay(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, 0));
        }
    }
}
