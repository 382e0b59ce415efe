/*
 * Makes an object look as if it rolls. Each LateUpdate it turns the object by its movement since
 * the last frame, about an axis across both that motion and the direction from the world origin.
 */
using UnityEngine;

public class Football : MonoBehaviour {
    public float radius = 1f;
    Vector3 lastPos;
	// Use this for initialization
	void Start () {
        lastPos = transform.position;
    }
    void LateUpdate()
    {
        Vector3 delta = transform.position - lastPos;
        Vector3 planeNormal = transform.position.normalized;
        // Distance over circumference gives the turns: with radius 1 and scale 1, moving 2π units
        // gives one full 360-degree turn.
        transform.rotation = Quaternion.AngleAxis(-delta.magnitude / (radius * transform.lossyScale.z * 2 * Mathf.PI) * 360f, Vector3.Cross(delta, planeNormal)) * transform.rotation;
        lastPos = transform.position;
    }
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, radius * transform.lossyScale.z);
    }
}
