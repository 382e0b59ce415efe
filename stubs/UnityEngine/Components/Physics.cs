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
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "BG", "Objects", "Touch" };
        public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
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

        // Slab test in the collider's local space (scale included), so t stays a world distance.
        protected bool BoxCast(Vector3 o, Vector3 d, Vector3 center, Vector3 size, out float t, out Vector3 normal)
        {
            Vector3 lo = transform.InverseTransformPoint(o) - center, ld = transform.InverseTransformPoint(o + d) - center - lo;
            float[] a = { lo.x, lo.y, lo.z }, b = { ld.x, ld.y, ld.z }, e = { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 };
            float t0 = 0, t1 = float.PositiveInfinity, sign = 0;
            int axis = -1;
            t = 0;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(b[i]) < 1e-9f)
                {
                    if (Math.Abs(a[i]) > e[i]) return false;
                    continue;
                }
                float u = (-e[i] - a[i]) / b[i], v = (e[i] - a[i]) / b[i], s = -1;
                if (u > v) { (u, v) = (v, u); s = 1; }
                if (u > t0) { t0 = u; axis = i; sign = s; }
                t1 = Math.Min(t1, v);
                if (t0 > t1) return false;
            }
            if (axis < 0) return false;
            t = t0;
            normal = transform.rotation * new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            return true;
        }

        protected Vector3 BoxClosest(Vector3 p, Vector3 center, Vector3 size)
        {
            Vector3 l = transform.InverseTransformPoint(p) - center, e = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            l = new Vector3(Math.Clamp(l.x, -e.x, e.x), Math.Clamp(l.y, -e.y, e.y), Math.Clamp(l.z, -e.z, e.z));
            return transform.TransformPoint(l + center);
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

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal) { return BoxCast(o, d, center, size, out t, out normal); }
        internal override Vector3 Closest(Vector3 p) { return BoxClosest(p, center, size); }
    }

    /// <summary>A segment swept by a sphere; direction 0/1/2 = local X/Y/Z axis.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;

        void Ends(out Vector3 a, out Vector3 b, out float r)
        {
            r = radius * MaxScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            a = transform.TransformPoint(center + axis * (height / 2 - radius));
            b = transform.TransformPoint(center - axis * (height / 2 - radius));
            if (Vector3.Distance(a, b) < 1e-6f || height < 2 * radius) a = b = transform.TransformPoint(center);
        }

        internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            Ends(out Vector3 a, out Vector3 b, out float r);
            t = float.PositiveInfinity;
            normal = Vector3.zero;
            foreach (Vector3 c in new[] { a, b })
                if (RaySphere(o, d, c, r, out float ts) && ts < t) { t = ts; normal = o + d * ts - c; }
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard, k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
            float h = k1 * k1 - k2 * k0;
            if (baba > 1e-9f && k2 > 1e-9f && h >= 0)
            {
                float tc = (-k1 - MathF.Sqrt(h)) / k2, y = baoa + tc * bard;
                if (tc >= 0 && y > 0 && y < baba && tc < t) { t = tc; normal = o + d * tc - (a + ba * (y / baba)); }
            }
            return t < float.PositiveInfinity && Vector3.Distance(Closest(o), o) > 0;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Ends(out Vector3 a, out Vector3 b, out float r);
            Vector3 ab = b - a;
            float s = ab.sqrMagnitude > 0 ? Math.Clamp(Vector3.Dot(p - a, ab) / ab.sqrMagnitude, 0, 1) : 0;
            return ClampToSphere(p, a + ab * s, r);
        }
    }

    /// <summary>Tested as the box of its mesh's bounds; no mesh, no hits.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 normal)
        {
            t = 0;
            normal = Vector3.zero;
            return sharedMesh != null && BoxCast(o, d, sharedMesh.bounds.center, sharedMesh.bounds.size, out t, out normal);
        }

        internal override Vector3 Closest(Vector3 p)
        {
            return sharedMesh != null ? BoxClosest(p, sharedMesh.bounds.center, sharedMesh.bounds.size) : new Vector3(float.PositiveInfinity, 0, 0);
        }
    }
}
