/*
 * Pins the object, in edit mode too, to a fixed viewport fraction of a camera on the chosen axes
 * while keeping its current depth, and draws a small three-axis cross as a gizmo.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraArcher : MonoBehaviour {
	public Camera camera;
	public bool horizontal = false;
	public float horizontalValue;
	public bool vertical = false;
	public float verticalValue;

	// Update is called once per frame
	void Update () {
		Camera cam = camera;
		// Falls back to the main camera, and with neither the frame is skipped.
		if(cam == null) cam = Camera.main;
		if(cam == null) return;

		Vector3 screenPos = cam.WorldToViewportPoint(transform.position);
		// Viewport coordinates run 0 to 1, so horizontalValue 0.5 centers the object across the
		// screen at its own depth.
		Vector3 camPos = cam.ViewportToWorldPoint(new Vector3(horizontalValue,verticalValue,screenPos.z));
		if(!horizontal) camPos.x = transform.position.x;
		if(!vertical) camPos.y = transform.position.y;
		transform.position = camPos;
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position+new Vector3(1,0,0),transform.position-new Vector3(1,0,0));
		Gizmos.DrawLine(transform.position+new Vector3(0,1,0),transform.position-new Vector3(0,1,0));
		Gizmos.DrawLine(transform.position+new Vector3(0,0,1),transform.position-new Vector3(0,0,1));
	}
}
