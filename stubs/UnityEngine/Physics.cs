// Stand-in for the Unity engine: plain physics. Colliders are boxes from their transform; a ray is
// tested against their bounds; trigger contacts are bounds overlaps checked each fixed step. There
// is no simulation of bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A unit box on its transform (BoxCollider sets centre and size).</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Center { get { return Vector3.zero; } }
        internal virtual Vector3 Size { get { return Vector3.one; } }

        /// <summary>The world-space box around the collider, turned and scaled with its transform.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 e = Vector3.Scale(transform.lossyScale, Size) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ext = Vector3.zero;
                foreach (Vector3 axis in new[] { r * new Vector3(e.x, 0, 0), r * new Vector3(0, e.y, 0), r * new Vector3(0, 0, e.z) })
                    ext += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
                return new Bounds(transform.TransformPoint(Center), ext * 2f);
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Size { get { return size; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -1); }

        /// <summary>The nearest enabled collider on an active object whose layer is in the mask, within
        /// the distance; a collider the ray starts inside is not hit, as in Unity.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Trigger contacts: OnTriggerEnter/OnTriggerExit on the behaviours of both objects when
        /// a collider's bounds start or stop overlapping a trigger's.</summary>
        internal static void Step()
        {
            List<Collider> all = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            // Each box once per step: working them out per pair made big scenes slow.
            List<Bounds> box = all.ConvertAll(c => c.bounds);
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.transform.root == b.transform.root) continue;
                    if (box[i].Intersects(box[j])) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            foreach ((Collider a, Collider b) in new List<(Collider, Collider)>(touching))
                if (!now.Contains((a, b)))
                {
                    touching.Remove((a, b));
                    if (a.Live && b.Live) { Host.SendAll(a.gameObject, "OnTriggerExit", b); Host.SendAll(b.gameObject, "OnTriggerExit", a); }
                }
            foreach ((Collider a, Collider b) in now)
                if (touching.Add((a, b)))
                {
                    Host.SendAll(a.gameObject, "OnTriggerEnter", b);
                    if (a.Live && b.Live) Host.SendAll(b.gameObject, "OnTriggerEnter", a);
                }
        }

        internal static void Reset() { touching.Clear(); }

        /// <summary>The enabled colliders on active objects in the loaded scenes.</summary>
        internal static List<Collider> Colliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in Host.Live()) foreach (Collider c in go.GetComponents<Collider>()) if (c.Live) all.Add(c);
            return all;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.Live())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }

        /// <summary>From the camera along its view; (0.5, 0.5) is the screen centre.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(p.z) < 1e-6f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(p.x / (p.z * h * aspect) * 0.5f + 0.5f, p.y / (p.z * h) * 0.5f + 0.5f, p.z);
        }
    }
}
