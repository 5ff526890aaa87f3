// Stand-in for Unity's Camera: holds its settings; the screen conversions use a plain perspective projection from the
// camera's transform and fieldOfView over Screen.width and Screen.height.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.471f, 0.02f);

        public static Camera main
        {
            get
            {
                return Engine.FindObjects(typeof(Camera), false).Cast<Camera>()
                    .FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
            }
        }

        float TanHalf { get { return (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        static float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        /// <summary>
        /// This stub always maps over the whole Screen.width and Screen.height and has no viewport
        /// rect, whereas Unity's screen conversions work within the camera's pixelRect, which need
        /// not cover the whole screen.
        /// </summary>
        Vector3 ScreenToLocal(Vector3 p, float depth)
        {
            float nx = Screen.width > 0 ? p.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? p.y / Screen.height * 2f - 1f : 0f;
            return new Vector3(nx * TanHalf * Aspect * depth, ny * TanHalf * depth, depth);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = ScreenToLocal(position, nearClipPlane);
            return new Ray(transform.position + transform.rotation * local, transform.rotation * local);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToLocal(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z == 0f ? 1e-6f : local.z;
            float x = (local.x / (z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width;
            float y = (local.y / (z * TanHalf) + 1f) * 0.5f * Screen.height;
            return new Vector3(x, y, local.z);
        }
    }
}
