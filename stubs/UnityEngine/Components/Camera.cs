// Stand-in for UnityEngine's Camera (engine not available here): keeps its settings; screen/world conversions are an orthographic projection.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float orthographicSize = 5f;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        private float HalfWidth { get { return orthographicSize * Screen.width / (float)Mathf.Max(1, Screen.height); } }

        // x, y in pixels; z the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float lx = (position.x / Mathf.Max(1, Screen.width) * 2f - 1f) * HalfWidth;
            float ly = (position.y / Mathf.Max(1, Screen.height) * 2f - 1f) * orthographicSize;
            return transform.position + transform.rotation * new Vector3(lx, ly, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (l.x / HalfWidth + 1f) * 0.5f * Screen.width,
                (l.y / orthographicSize + 1f) * 0.5f * Screen.height,
                l.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
    }
}
