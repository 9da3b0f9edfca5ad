// Stand-in for Unity: Camera, reduced to its projection. It renders nothing; it converts between
// world, screen and rays for a full-screen view of Screen.width x Screen.height pixels, looking along
// its transform's forward (the transform's scale is ignored):
// - orthographic: the view is 2 * orthographicSize world units high and aspect times that wide;
// - perspective: fieldOfView is the vertical angle; a screen point's z is the distance along forward.
// Camera.main is the first enabled camera, active in the hierarchy, tagged "MainCamera".
namespace UnityEngine {
    public class Camera : Behaviour {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        public static Camera main {
            get {
                foreach (Object o in Engine.FindAll(typeof(Camera), false)) {
                    var c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        /// <summary>Half the view's height and width, in world units, at a distance along forward.</summary>
        Vector2 HalfExtents(float distance) {
            float h = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float x = half.x == 0 ? 0 : local.x / half.x, y = half.y == 0 ? 0 : local.y / half.y;
            return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector2 half = HalfExtents(position.z);
            var local = new Vector3((position.x / pixelWidth * 2f - 1f) * half.x, (position.y / pixelHeight * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }
}
