using UnityEngine;

[AddComponentMenu("")]
#if UNITY_EDITOR && UNITY_5_4_OR_NEWER
[UnityEditor.CanEditMultipleObjects]
#endif
public class AlterTwistMeshModifier : MonoBehaviour {
	public SplineTwistModifier meshModifier;

	void Update() {
		meshModifier.twistOffset += .1f * Time.deltaTime;
	}
}
