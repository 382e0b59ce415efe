/*
 * Drives this object along a spline with a time parameter that WrapValue folds into 0..1, and
 * pushes the position sideways by half the spline's custom value.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CarAnimator : MonoBehaviour {
	public Spline spline;
	public float passedTime = 0f;
	public float rotationOffset = 0;
	public WrapMode wrapMode = WrapMode.Clamp;
	public float speed= 1f;

	void Update() {
		passedTime += Time.deltaTime * speed;

		float position = WrapValue(passedTime, 0, 1, wrapMode);
		// Rotation is sampled at the parameter shifted by rotationOffset, so the heading can lead
		// or trail the position.
		transform.rotation = spline.GetOrientationOnSpline(WrapValue(passedTime + rotationOffset, 0, 1, wrapMode));
		transform.position = spline.GetPositionOnSpline(position) - transform.right * spline.GetCustomValueOnSpline(position) * .5f;
	}

	/// <summary>
	/// Maps v into start..end by wrap mode: with 0 and 1, Loop turns 1.3 into 0.3, PingPong turns
	/// it into 0.7, and unlisted modes return v unchanged.
	/// </summary>
	private float WrapValue(float v, float start, float end, WrapMode wMode) {
		switch (wMode) {
			case WrapMode.Clamp:
			case WrapMode.ClampForever:
				return Mathf.Clamp(v, start, end);
			case WrapMode.Default:
			case WrapMode.Loop:
				return Mathf.Repeat(v, end - start) + start;
			case WrapMode.PingPong:
				return Mathf.PingPong(v, end - start) + start;
			default:
				return v;
		}
	}
}
