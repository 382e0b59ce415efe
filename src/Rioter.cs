/*
 * Registers the object with GameController as a crisis on Start and unregisters it when destroyed.
 */
using UnityEngine;

public class Rioter : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameController.registerCrisis(this);
	}

    void OnDestroy()
    {
        GameController.unregisterCrisis(this);
    }
}
