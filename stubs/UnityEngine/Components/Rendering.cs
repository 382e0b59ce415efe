// Stand-ins for UnityEngine renderers, meshes, materials and shaders (no rendering): they keep the data the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];

        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        /// <summary>Like Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material { get { return mats.Length > 0 ? Own(0) : null; } set { sharedMaterial = value; } }

        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            Material m = mats[i];
            if (m != null && m.owner != this)
            {
                m = Instantiate(m);
                m.owner = this;
                mats[i] = m;
            }
            return m;
        }

        internal virtual Mesh LocalMesh { get { return null; } }

        /// <summary>World axis-aligned box around the mesh bounds (a point at the position without a mesh).</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = LocalMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = mesh.bounds;
                Vector3 lo = Vector3.one * float.MaxValue, hi = -lo;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                    lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                    hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh LocalMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        internal override Mesh LocalMesh { get { return sharedMesh; } }

        /// <summary>No skinning is simulated: the bind pose (the shared mesh's data) is baked.</summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.uv = sharedMesh.uv;
            mesh.triangles = sharedMesh.triangles;
            mesh.bounds = sharedMesh.bounds;
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } }
        public void SetVertexCount(int count) { Array.Resize(ref points, count); }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public struct BoneWeight
    {
        public int boneIndex0;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        BoneWeight[] weights = new BoneWeight[0];
        public Bounds bounds;

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(weights); } set { weights = Copy(value); } }
        /// <summary>Setting the triangles recalculates the bounds, as in Unity.</summary>
        public int[] triangles { get { return Copy(tris); } set { tris = Copy(value); RecalculateBounds(); } }

        public void Clear()
        {
            verts = norms = new Vector3[0];
            uvs = new Vector2[0];
            tris = new int[0];
            weights = new BoneWeight[0];
            bounds = default(Bounds);
        }

        public void MarkDynamic() { }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default(Bounds); return; }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (Vector3 p in verts)
            {
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        /// <summary>Area-weighted average of the face normals around each vertex.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
                n[tris[i]] += f;
                n[tris[i + 1]] += f;
                n[tris[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Properties live in one table by name (texture offsets under name + "_Offset"); HasProperty is true once set.</summary>
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner;
        public Shader shader;
        public int renderQueue = 2000;

        Material() { }
        public Material(Shader shader) { this.shader = shader; }

        protected internal override void AfterClone()
        {
            props = new Dictionary<string, object>(props);
            owner = null;
        }

        T Get<T>(string key) { return props.TryGetValue(key, out object v) && v is T t ? t : default(T); }
        public bool HasProperty(string name) { return props.ContainsKey(name); }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_Offset"] = value; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get<Vector2>("_MainTex_Offset"); } set { SetTextureOffset("_MainTex", value); } }
        public void CopyPropertiesFromMaterial(Material other) { props = new Dictionary<string, object>(other.props); }
    }

    public class Sprite : Object { }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }
}
