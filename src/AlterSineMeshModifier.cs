using UnityEngine;

[AddComponentMenu("")]
#if UNITY_EDITOR && UNITY_5_4_OR_NEWER
[UnityEditor.CanEditMultipleObjects]
#endif
public class AlterSineMeshModifier : MonoBehaviour {
	public SplineSineScaleModifier meshModifier;

	void Update() {
		meshModifier.offset += 2 * Time.deltaTime;

		meshModifier.sinMultiplicator = Mathf.Sin(Time.time) * .75f;
		meshModifier.sinMultiplicator = meshModifier.sinMultiplicator * meshModifier.sinMultiplicator + .5f;
	}
}
