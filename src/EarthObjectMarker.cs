/*
 * Every late frame, places this object at the target plus a rotated offset, oriented from the
 * target's outward direction and the camera's right axis.
 */
using UnityEngine;

public class EarthObjectMarker : MonoBehaviour
{
	public Transform target;
	public Vector3 relativeOffset;

	void LateUpdate ()
	{
		if (target) {
			transform.rotation = Quaternion.LookRotation (Quaternion.AngleAxis (90, Camera.main.transform.right) * -target.position.normalized, target.position.normalized);
			transform.position = target.position + transform.rotation * relativeOffset;
		}
	}
}
