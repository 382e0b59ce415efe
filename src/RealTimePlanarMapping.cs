/*
 * Rebuilds a mesh's UVs every frame by projecting its local-space vertices onto a plane set by
 * offset, rotation and mappingSize. Start copies the source mesh so that the shared asset is never
 * written to, and marks the copy as dynamic. LateUpdate writes the projected UVs into that copy,
 * and OnDestroy destroys it. In the editor, the selection gizmo draws the mapping rectangle.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class RealTimePlanarMapping : MonoBehaviour {
	public Vector3 rotation;
	public Vector3 offset;
	public Vector2 mappingSize = Vector2.one;
	public Mesh originalMesh;
	private Mesh mesh;
	
	// Use this for initialization
	void Start () {
        MeshFilter filter = GetComponent<MeshFilter>();

        if (originalMesh == null)
        {
            originalMesh = filter.sharedMesh;
        }

        // The copy is the only mesh this component writes to; originalMesh stays untouched and
        // falls back to the filter's current mesh.
        mesh = Instantiate(originalMesh);
		filter.sharedMesh = mesh;
		
		mesh.MarkDynamic();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		var vertex = mesh.vertices;
		var uv = mesh.uv;
		var invRotation = Quaternion.Inverse(Quaternion.Euler(rotation));
		for(int i = 0; i < vertex.Length; ++i)
		{
			// Moves the vertex into the plane's frame: the offset is taken off, then the plane's
			// rotation is undone.
			var pos = invRotation * (vertex[i] - offset);
			// The plane is centred on UV 0.5; with mappingSize (2,2), no rotation and a vertex at
			// offset + (1,0,0), the UV comes out as (1, 0.5).
			uv[i] = new Vector2(pos.x / mappingSize.x + 0.5f, pos.y / mappingSize.y + 0.5f);
		}
		
		mesh.uv = uv;
	}

	void OnDestroy () {
		Destroy(mesh);
	}
	
	void OnDrawGizmosSelected(){
		Vector3 center = transform.TransformPoint(offset);
		// The corners use the same offset and rotation as the UV projection, so the drawn
		// rectangle is exactly the area that maps to UV 0..1.
		Vector3 corner1 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3(-mappingSize.x / 2, -mappingSize.y / 2, 0));
		Vector3 corner2 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3(mappingSize.x / 2, -mappingSize.y / 2, 0));
		Vector3 corner3 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3(mappingSize.x / 2, mappingSize.y / 2, 0));
		Vector3 corner4 = transform.TransformPoint(offset + Quaternion.Euler(rotation) * new Vector3(-mappingSize.x / 2, mappingSize.y / 2, 0));
		
		Gizmos.DrawLine(corner1, corner2);
		Gizmos.DrawLine(corner2, corner3);
		Gizmos.DrawLine(corner3, corner4);
		Gizmos.DrawLine(corner4, corner1);
	}
}
