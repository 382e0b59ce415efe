// Stand-in for UnityEngine.UI.BaseMeshEffect, VertexHelper and UnityEngine.UIVertex: a UI mesh as a vertex and triangle-index list.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public void Clear() { verts.Clear(); indices.Clear(); }

        /// <summary>Fills stream with one vertex per triangle corner (a triangle list).</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }

        /// <summary>Appends a triangle list: every three vertices make a triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            for (int i = 0; i < stream.Count - stream.Count % 3; i++) { indices.Add(verts.Count); verts.Add(stream[i]); }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
