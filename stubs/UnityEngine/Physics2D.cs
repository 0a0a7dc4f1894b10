// Stand-in for the engine's 2D physics queries: box colliders on named layers, layer masks, and
// ray casts (first hit or all hits, nearest first, up to a distance) and point tests against the
// active, enabled BoxCollider2D boxes of the scene. A ray that starts inside a box hits it at
// distance 0, and a ray with no direction is a point test. Nothing moves or collides.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's LayerMask struct, this static class offers only the two name lookups, so
    /// masks stay plain ints.
    /// </summary>
    public static class LayerMask
    {
        /// <summary>The project's layers: Unity's built-in ones, then the board's.</summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Tile", "TileContainer" };
        public static int NameToLayer(string name) { return System.Array.IndexOf(names, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
    }

    /// <summary>
    /// This derives from Component with its own flag, not from Behaviour as in Unity, so setting
    /// enabled triggers nothing and there is no isActiveAndEnabled.
    /// </summary>
    public class Collider2D : Component
    {
        [SerializeField] bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal Vector2 Min { get { return Center - Half; } }
        internal Vector2 Max { get { return Center + Half; } }
        Vector2 Center { get { return transform.TransformPoint(offset); } }
        /// <summary>
        /// The box stays axis-aligned, because rotation moves only its center. Unity turns a
        /// BoxCollider2D with the transform's rotation.
        /// </summary>
        Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static bool queriesStartInColliders = true;

        /// <summary>
        /// The mask ~0 includes the Ignore Raycast layer, while Unity's default mask for these
        /// overloads leaves that layer out.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, ~0); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, ~0); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, Mathf.Infinity, ~0); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, ~0); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            float length = direction.magnitude;
            Vector2 d = length > 0f ? direction / length : Vector2.zero;
            foreach (BoxCollider2D box in Boxes(layerMask))
            {
                float at;
                if (!Enter(origin, d, box.Min, box.Max, out at) || at > distance) continue;
                if (at == 0f && !queriesStartInColliders) continue;
                hits.Add(new RaycastHit2D { collider = box, distance = at, point = origin + d * at });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, ~0); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return Boxes(layerMask).FirstOrDefault(b => Inside(point, b.Min, b.Max));
        }

        static IEnumerable<BoxCollider2D> Boxes(int layerMask)
        {
            return Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0);
        }

        static bool Inside(Vector2 p, Vector2 min, Vector2 max)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }

        /// <summary>Where a ray from o along the unit direction d (or a point, for no direction)
        /// first meets the box.</summary>
        static bool Enter(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float at)
        {
            at = 0f;
            if (Inside(o, min, max)) return true;
            if (d == Vector2.zero) return false;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, mins = { min.x, min.y }, maxs = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (ds[i] == 0f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                near = Mathf.Max(near, Mathf.Min(a, b));
                far = Mathf.Min(far, Mathf.Max(a, b));
            }
            if (near > far || far < 0f) return false;
            at = near;
            return true;
        }
    }
}
