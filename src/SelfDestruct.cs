using UnityEngine;

public class SelfDestruct :MonoBehaviour {
	public float life = 1f;



	
	// Update is called once per frame
	void Update () {
		life -= Time.deltaTime;
		if (life < 0) 
			Destroy(gameObject);
	}
}
