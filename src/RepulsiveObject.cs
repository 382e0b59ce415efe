/*
 * Marks an object as a damageable crisis target. It joins a shared static list while enabled,
 * shows an icon in the crisis UI panel, and uses hp taken from its CrisisData. When hp runs out it
 * awards score and happiness and spawns smoke. Destroying the component also removes its icon and
 * tells the CountryBall to drop the related object type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RepulsiveObject : MonoBehaviour {
	/// <summary>
	/// Holds only enabled instances, since OnEnable adds and OnDisable removes.
	/// </summary>
	public static List<RepulsiveObject> list = new List<RepulsiveObject>();

	public CrisisData data;
	public Object relative;
	
	public float hp = 1;
	
	Image icon;
	
	void Start(){
		// The inspector value is replaced by the crisis data's hp as soon as Start runs.
		hp = data.hp;
		
		icon = new GameObject(data.name).AddComponent<Image>();
		icon.gameObject.AddComponent<CrisisIcon>();
		icon.sprite = data.icon;
		icon.transform.SetParent(GameController.instance.uiLibrary.crisisIcons.transform);
		icon.transform.localScale = Vector3.one;
	}
	
	void OnEnable(){
		list.Add(this);
	}
	
	void OnDisable(){
		list.Remove(this);
	}
	
	public void damage(float value){
		hp -= value;
		if(hp <= 0)
		{
			GameController.instance.score += data.score;
			GameController.instance.happiness += data.happinessEarn;
			
			// The smoke appears 4 units along the object's own up axis.
			GameObject.Instantiate(Resources.Load("Prefabs/Smoke"), transform.position + (transform.up * 4), Quaternion.identity);
			
			// Only this component is destroyed; the GameObject remains, and OnDestroy does the
			// cleanup.
			Destroy(this);
		}
	}
	
	void OnDestroy(){
		if(icon)
			Destroy(icon.gameObject);
			

		if(relative && relative is ObjectData)
			(GetComponent<CountryBall>()).removeObject((relative as ObjectData).objectType);
	}
}
