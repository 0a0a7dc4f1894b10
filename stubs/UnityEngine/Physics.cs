// Stand-in for the engine's mouse input and 3D ray casts: the button state and pointer position
// that the player's taps set for one frame, and rays from a camera against the scene's active,
// enabled box colliders (a box of `size` around `center`, in the collider object's space).
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collision { }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled) continue;
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin);
                Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
                float near = 0f, far = best;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float min = box.center[i] - box.size[i] / 2f, max = box.center[i] + box.size[i] / 2f;
                    if (Mathf.Abs(d[i]) < 1e-6f) { if (o[i] < min || o[i] > max) near = far + 1f; continue; }
                    float a = (min - o[i]) / d[i], b = (max - o[i]) / d[i];
                    near = Mathf.Max(near, Mathf.Min(a, b));
                    far = Mathf.Min(far, Mathf.Max(a, b));
                }
                if (near > far || (hit.collider != null && near >= hit.distance)) continue;
                hit = new RaycastHit { collider = box, distance = near, point = ray.GetPoint(near) };
            }
            return hit.collider != null;
        }
    }

    public static class Input
    {
        static int downFrame = -1, upFrame = -1;
        public static Vector3 mousePosition { get; private set; }
        internal static void Reset() { downFrame = upFrame = -1; }

        /// <summary>A tap at a screen point: the button goes down in the next frame and up in the
        /// one after.</summary>
        public static void Tap(Vector3 screenPoint)
        {
            mousePosition = screenPoint;
            downFrame = Time.frameCount + 1;
            upFrame = Time.frameCount + 2;
        }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == downFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == upFrame; }
    }
}
