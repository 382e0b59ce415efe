/*
 * Draws a soft outline behind a UI graphic by stamping several offset, recolored copies of its
 * mesh around a circle, with the original drawn on top. ModifyMesh reads the vertex stream, runs
 * one shadow pass per iteration through ApplyShadow, and writes the enlarged stream back.
 */
namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
	public class NicerOutline : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color (0f, 0f, 0f, 0.5f);

		[SerializeField]
		private float m_EffectRadius = 1f;

		/// <summary>
		/// Number of shadow copies, spread evenly around the circle. The final mesh holds Iteration
		/// + 1 copies of the original vertices.
		/// </summary>
		[SerializeField]
		[Range(1, 20)]
		private int m_Iteration = 3;

		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public Color effectColor {
			get {
				return m_EffectColor;
			}
			// Both setters mark the vertices dirty, so ModifyMesh runs again with the new value.
			set {
				m_EffectColor = value;
				if (graphic != null){
					graphic.SetVerticesDirty ();
				}
			}
		}

		public bool useGraphicAlpha {
			get {
				return m_UseGraphicAlpha;
			}
			set {
				m_UseGraphicAlpha = value;
				if (graphic != null){
					graphic.SetVerticesDirty ();
				}
			}
		}

		/// <summary>
		/// Appends a copy of each vertex in [start, end) and turns the vertex at the old index into
		/// a shadow moved by (x, y). The untouched copy lands later in the list, so it draws over
		/// the shadow.
		/// </summary>
		protected void ApplyShadowZeroAlloc(System.Collections.Generic.List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			UIVertex vt;

			var neededCpacity = verts.Count * 2;
			if (verts.Capacity < neededCpacity)
				verts.Capacity = neededCpacity;

			for (var i = start; i < end; ++i)
			{
				vt = verts[i];
				verts.Add(vt);

				Vector3 v = vt.position;
				v.x += x;
				v.y += y;
				vt.position = v;
				var newColor = color;
				if (m_UseGraphicAlpha)
					newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
				vt.color = newColor;
				verts[i] = vt;
			}
		}

		protected void ApplyShadow (System.Collections.Generic.List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			var neededCpacity = verts.Count * 2;
			if (verts.Capacity < neededCpacity)
				verts.Capacity = neededCpacity;
			ApplyShadowZeroAlloc(verts, color, start, end, x, y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive ())
				return;

			var verts = new System.Collections.Generic.List<UIVertex>();
			vh.GetUIVertexStream(verts);

			var text = GetComponent<UnityEngine.UI.Text>();

			int start = 0;
			int end = verts.Count;
            // With N vertices, pass 0 turns 0..N-1 into shadows and appends the originals at
            // N..2N-1. Pass 1 turns those into shadows and appends at 2N..3N-1, and so on, which
            // leaves the originals in the last N slots.
            for (int i=0; i<m_Iteration; ++i)
            {
                // The offsets sit on a circle of EffectRadius, starting straight up. For 3
                // iterations the angles are 0, 120 and 240 degrees, giving (0, r), (0.87r, -0.5r)
                // and (-0.87r, -0.5r).
                float r = 2 * Mathf.PI * i / m_Iteration;
                Vector2 offset = new Vector2(Mathf.Sin(r), Mathf.Cos(r)) * m_EffectRadius;
                ApplyShadow(verts, effectColor, start, verts.Count, offset.x, offset.y);
                start = end;
                end = verts.Count;
            }

			// Replaces the mesh with the expanded stream, which is read as a triangle list.
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
