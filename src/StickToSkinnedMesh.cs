using UnityEngine;
using System.Collections;

public class StickToSkinnedMesh : MonoBehaviour {
	private BaryCentricDistance.Result result;
	public static Mesh mesh;
    private SkinnedMeshRenderer renderer;
    private Vector3[] test;
	
	// Use this for initialization
	void Start () {
        CountryBallBase ball = GetComponentInParent<CountryBallBase>();

        if (ball == null)
        {
            Destroy(this);
            return;
        }
        StartCoroutine("doThing");

        
	}

    IEnumerator doThing()
    {
        //IMPORTANT SUPERBIG HACK:
        //somehow if you don't wait for one frame, the mesh will be notmal causing the collider pointing into the mesh!?
        yield return null;

        var ball = GetComponentInParent<CountryBallBase>();
        renderer = ball.renderer;
        if (mesh == null)
            mesh = new Mesh();
        renderer.BakeMesh(mesh);
        BaryCentricDistance bcd = new BaryCentricDistance(mesh);

        result = bcd.GetClosestTriangleAndPoint(renderer.transform.InverseTransformPoint(transform.position));

        int index = mesh.triangles[result.triangle * 3];
        transform.position = renderer.transform.TransformPoint(result.closestPoint);
        test = mesh.vertices;
        transform.parent = renderer.bones[ball.renderer.sharedMesh.boneWeights[index].boneIndex0];

        mesh.Clear();
    }

    
}
