/*
 * Flies one drone along a curve past a tapped ground point and drops a single missile on it. init
 * sets the start, target and end points and must be called right after Instantiate. Update moves
 * the drone each frame, fires the missile once, and destroys the drone when its flight time runs
 * out. Active drones are tracked in a static list that OnEnable and OnDisable maintain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class Drone : MonoBehaviour
{
	public static List<Drone> list = new List<Drone> ();

	public GameObject trailSource;
	public GameObject explosionSource;
	Vector3 startPosition;
	Vector3 targetPosition;
	Vector3 endPosition;

	float timer;

	public float duration = 3f;
	public float bombDuration = 0.8f;
	[Range(0f, 1f)]
	public float shootTiming = 0.56f;
	bool didShoot = false;

	public TinyMissile missileSource;

	public float effectiveRadius = 10f;
	public float damage = 3f;

	public void init (Transform cameraTransform, Vector3 target)
	{
		startPosition = cameraTransform.TransformPoint (new Vector3 (UnityEngine.Random.Range (-10f, 10f), -4f, 0f));
		targetPosition = target;
		// Applies 75% of the rotation from the start direction to the target direction onto the
		// target direction, and places the end point 150 units out along the result.
		endPosition = Quaternion.Lerp (Quaternion.identity, Quaternion.FromToRotation (startPosition, target), 0.75f) * target.normalized * 150f;
		transform.position = startPosition;
	}

	void OnEnable ()
	{
		list.Add (this);
	}

	void OnDisable ()
	{
		list.Remove (this);
	}

	void Update ()
	{
		timer += Time.deltaTime;
		var lRate = Mathf.Clamp01 (timer / duration);
		// This is a quadratic Bezier with the target as control point. At lRate 0.5 the position
		// is 0.25 start + 0.5 target + 0.25 end, so the path bends toward the target without
		// passing through it.
		var pos = Vector3.Lerp (Vector3.Lerp (startPosition, targetPosition, lRate), Vector3.Lerp (targetPosition, endPosition, lRate), lRate);
		transform.rotation = Quaternion.LookRotation (pos - transform.position, targetPosition);
		transform.position = pos;

		// shootTiming is a share of the flight, compared with the normalized time.
		if (lRate > shootTiming && !didShoot) {
			didShoot = true;
			var missile = Instantiate (missileSource);
			missile.init (transform.position, (transform.position + targetPosition) / 2f, targetPosition, bombDuration);
			missile.damage = damage;
		}

		if (timer > duration) {
			Destroy (gameObject);
		}
	}

	public float getNormalizedTime ()
	{
		// The value is not clamped, so it can slightly exceed 1 in the frame the drone is
		// destroyed.
		return timer / duration;
	}

	void OnDrawGizmosSelected ()
	{
		Gizmos.DrawWireSphere (startPosition, 2f);
		Gizmos.DrawWireSphere (targetPosition, 4f);
		Gizmos.DrawWireSphere (endPosition, 2f);
	}
}
