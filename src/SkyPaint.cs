/*
 * Each LateUpdate, passes the main camera's rotated up direction to the shared sky material as its
 * angle from world up over 180. For example, 90 degrees gives 0.5.
 */
using UnityEngine;

public class SkyPaint : MonoBehaviour
{
    public Vector3 rotation;

	void LateUpdate () {

        Vector3 viewDir = Camera.main.transform.rotation * Quaternion.Euler(rotation) * Vector3.up;
        GetComponent<Renderer>().sharedMaterial.SetFloat("_Pointer", Vector3.Angle(Vector3.up, viewDir) / 180);
	}
}
