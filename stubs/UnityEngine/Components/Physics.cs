// Stand-in for UnityEngine physics queries (no simulation): colliders are plain shapes that Physics tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "BG", "Objects", "Touch" };
        public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name); }
    }

    public static class Physics
    {
        /// <summary>Nearest hit along the ray among enabled colliders on active objects in the mask (default: all but "Ignore Raycast").</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = ~4)
        {
            hit = default(RaycastHit);
            Vector3 d = ray.direction.normalized;
            bool any = false;
            foreach (Collider c in Collider.Live(layerMask))
            {
                if (!c.Cast(ray.origin, d, out float t, out Vector3 n) || t > maxDistance) continue;
                maxDistance = t;
                any = true;
                hit = new RaycastHit { point = ray.origin + d * t, normal = n.normalized, distance = t, collider = c };
            }
            return any;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Collider.Live(layerMask).FindAll(c => Vector3.Distance(c.Closest(position), position) <= radius).ToArray();
        }
    }

    public abstract class Collider : Component
    {
        static readonly List<Collider> all = new List<Collider>();
        static Collider() { Engine.reset += all.Clear; }

        public bool enabled = true;

        protected internal override void EngineAwake() { all.Add(this); }

        internal static List<Collider> Live(int mask)
        {
            all.RemoveAll(c => c == null);
            return all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy && (mask >> c.gameObject.layer & 1) != 0);
        }

        /// <summary>Entry distance along the unit direction d; false when missed or when o is inside the shape.</summary>
        internal abstract bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal);
        /// <summary>Nearest point of the solid shape to p (p itself when inside).</summary>
        internal abstract Vector3 Closest(Vector3 p);

        protected float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        protected static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), h = b * b - Vector3.Dot(m, m) + r * r;
            t = -b - MathF.Sqrt(Math.Max(h, 0));
            return h >= 0 && t >= 0;
        }

        protected static Vector3 ClampToSphere(Vector3 p, Vector3 c, float r)
        {
            Vector3 v = p - c;
            return v.magnitude <= r ? p : c + v.normalized * r;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            bool hit = RaySphere(o, d, c, radius * MaxScale, out t);
            normal = o + d * t - c;
            return hit;
        }

        internal override Vector3 Closest(Vector3 p) { return ClampToSphere(p, transform.TransformPoint(center), radius * MaxScale); }
    }
}
