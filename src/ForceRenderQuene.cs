/*
 * At start, sets every material instance of this renderer to renderQueue, then destroys this
 * component.
 */
using UnityEngine;

public class ForceRenderQuene : MonoBehaviour {

	public int renderQueue = 100;

	// Use this for initialization
	void Start () {

		foreach (var mat in GetComponent<Renderer>().materials) {
			if (mat != null) {
				mat.renderQueue = renderQueue;
			}
		}
		Destroy (this);
	}
	

}
