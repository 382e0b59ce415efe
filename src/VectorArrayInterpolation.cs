using UnityEngine;

[AddComponentMenu("")]
#if UNITY_EDITOR && UNITY_5_4_OR_NEWER
[UnityEditor.CanEditMultipleObjects]
#endif
public class VectorArrayInterpolation : MonoBehaviour {
	public Vector3[] vectorData;
	public float lineResolution;
	public Transform animatedObject;
	private float parameter = 0f;


	void Update() {
		parameter = Mathf.PingPong(Time.realtimeSinceStartup, 1f);
		int controlPointIndex = Mathf.FloorToInt((vectorData.Length - 1) * parameter);
		float offset = 1f / (vectorData.Length - 1);
		float controlPointParameter = (parameter - controlPointIndex * offset) / offset;
		SplineInterpolator p = new HermiteInterpolator();
		Vector3 pos = p.InterpolateVector(controlPointParameter, controlPointIndex, false, vectorData, 0);
		animatedObject.transform.position = pos;
	}

	void OnDrawGizmos() {
		var hermiteInterpolator = new HermiteInterpolator();
		float lineStep = 1.0f / lineResolution;
		for (int controlPointIndex = 0; controlPointIndex < vectorData.Length; controlPointIndex++) {
			for (float lineParameter = 0.0f; lineParameter <= 1.0f - lineStep; lineParameter += lineStep) {
				var pos1 = hermiteInterpolator.InterpolateVector(lineParameter, controlPointIndex, false, vectorData, 0);
				var pos2 = hermiteInterpolator.InterpolateVector(lineParameter + lineStep, controlPointIndex, false, vectorData, 0);
				Gizmos.DrawLine(pos1, pos2);
			}

		}
	}
}
