using UnityEngine;

public class SimpleRotate : MonoBehaviour {
	public Vector3 rotation;
	
	// Update is called once per frame
	void Update () {
		transform.localEulerAngles += rotation * Time.deltaTime;
	}
}
