using UnityEngine;

[AddComponentMenu("")]
#if UNITY_EDITOR && UNITY_5_4_OR_NEWER
[UnityEditor.CanEditMultipleObjects]
#endif
public class NodeCreator : MonoBehaviour {
	public Spline spline;
	public SplineMesh splineMesh;

	void Update() {
		Move();
		if (Input.GetKeyDown(KeyCode.Space)) {
			GameObject node = spline.AddSplineNode();
			node.transform.position = transform.position;
			splineMesh.segmentCount=splineMesh.segmentCount+3;
		}
		if (Input.GetKeyDown(KeyCode.X)) {
			SplineNode[] nodes = spline.SplineNodes;
			if (nodes.Length < 1) {
				return;
			}
			SplineNode node = nodes[0];
			spline.RemoveSplineNode(node);
			splineMesh.segmentCount=splineMesh.segmentCount-3;
		}
	}

	private void Move() {
		if (Input.GetKey(KeyCode.W)) {
			transform.position = transform.position + Vector3.forward * Time.deltaTime * 4;
		}
		if (Input.GetKey(KeyCode.S)) {
			transform.position = transform.position + Vector3.back * Time.deltaTime * 4;
		}
		if (Input.GetKey(KeyCode.A)) {
			transform.position = transform.position + Vector3.left * Time.deltaTime * 4;
		}
		if (Input.GetKey(KeyCode.D)) {
			transform.position = transform.position + Vector3.right * Time.deltaTime * 4;
		}
	}
}
