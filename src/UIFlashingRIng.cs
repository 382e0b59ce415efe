/*
 * Makes a UI graphic pulse on a repeating cycle of duration seconds: within each cycle it grows
 * from its original scale to size times that scale while fading from its original alpha to
 * transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlashingRIng : MonoBehaviour {
	public float duration = 1f, size = 2f;

	Vector3 oriScale;
	Color oriColor;
	Graphic graphic;
	
	// Use this for initialization
	void Start () {
		graphic = GetComponent<Graphic>();
		oriColor = graphic.color;
		oriScale = graphic.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {

		// With duration 1 at time 2.25, t is 0.25, so alpha is three quarters of the original and
		// scale is 1.25 times it when size is 2.
		var t = (Time.time % duration) / duration;
		var c = oriColor;
		c.a = Mathf.Lerp(c.a, 0, t);
		graphic.color = c;
		graphic.transform.localScale = oriScale * Mathf.Lerp(1, size, t);
	}
}
