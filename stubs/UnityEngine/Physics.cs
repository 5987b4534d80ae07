// Engine stand-in: the Unity engine's colliders and ray casts (boxes in world space), not the physics engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// A collider type that does not override Intersect is never hit by Raycast in this stub,
    /// unlike Unity, where every collider shape can be hit.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>Ray entry distance, or -1 when missed or when the origin is inside.</summary>
        internal virtual float Intersect(Ray ray) { return -1f; }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var c = (Collider)clone;
            c.isTrigger = isTrigger;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>World-space oriented box: centre, unit axes and half extents.</summary>
        internal void GetBox(out Vector3 c, out Vector3[] axes, out Vector3 half)
        {
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            // The box is centred on the transform's own position; Unity's BoxCollider also has a
            // center offset, which this stub lacks.
            c = t.position;
            axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
        }

        internal override float Intersect(Ray ray)
        {
            GetBox(out Vector3 c, out Vector3[] axes, out Vector3 half);
            Vector3 o = ray.origin - c;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++) {
                float po = Vector3.Dot(o, axes[i]), pd = Vector3.Dot(ray.direction, axes[i]);
                if (Mathf.Abs(po) >= half[i]) inside = false;
                if (Mathf.Abs(pd) < 1e-8f) {
                    if (Mathf.Abs(po) > half[i]) return -1f;
                    continue;
                }
                float t1 = (-half[i] - po) / pd, t2 = (half[i] - po) / pd;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) tMin = t1;
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return -1f;
            }
            return inside || tMin < 0f ? -1f : tMin;
        }

        /// <summary>Separating-axis test of two world boxes; touching faces do not count.</summary>
        internal static bool Overlaps(Vector3 ca, Vector3[] a, Vector3 ha, Vector3 cb, Vector3[] b, Vector3 hb)
        {
            Vector3 d = cb - ca;
            for (int k = 0; k < 15; k++) {
                Vector3 axis = k < 3 ? a[k] : k < 6 ? b[k - 3] : Vector3.Cross(a[(k - 6) / 3], b[(k - 6) % 3]);
                if (k >= 6) { if (axis.sqrMagnitude < 1e-6f) continue; axis.Normalize(); }
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) {
                    ra += ha[i] * Mathf.Abs(Vector3.Dot(a[i], axis));
                    rb += hb[i] * Mathf.Abs(Vector3.Dot(b[i], axis));
                }
                if (Mathf.Abs(Vector3.Dot(d, axis)) >= ra + rb - 1e-4f) return false;
            }
            return true;
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            base.CopyTo(clone, remap);
            var b = (BoxCollider)clone;
            b.size = size;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers); }

        /// <summary>Nearest collider of an active scene object on a masked layer; colliders holding the origin are not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var all = RaycastAll(ray, distance, layerMask);
            if (all.Length == 0) return false;
            hitInfo = all[0];
            return true;
        }

        static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude == 0f) return hits.ToArray();
            foreach (var col in Engine.ActiveColliders()) {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                float t = col.Intersect(ray);
                if (t < 0f || t > distance) continue;
                hits.Add(new RaycastHit { collider = col, distance = t });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }
    }
}
