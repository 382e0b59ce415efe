/*
 * Copies the chosen camera's rotation, falling back to Camera.main, then applies the Euler offset.
 */
using UnityEngine;

public class FaceToCamera : MonoBehaviour
{

	public Camera camera;

	public Vector3 rotation; // ex. (0,180,0)

	void LateUpdate ()
	{
		Camera cameraToUse = camera;
		if (cameraToUse == null)
			cameraToUse = Camera.main;

		transform.rotation = cameraToUse.transform.rotation * Quaternion.Euler (rotation);


	}
}
