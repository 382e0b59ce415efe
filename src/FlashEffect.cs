/*
 * Adds a translucent overlay material to an object's renderer and fades it out over lifespan
 * seconds, then removes the overlay. create either restarts an existing effect or adds a new one.
 * Start picks the renderer and builds the material. Each Update lowers the overlay's alpha and
 * makes sure the material sits once in the renderer's material list. OnDestroy takes that one
 * entry out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlashEffect : MonoBehaviour {
	Renderer renderer;
	
	Material material;
	
	public float lifespan;
	public float life;
	
	public static FlashEffect create(GameObject target, float lifespan){
        FlashEffect result = target.GetComponent<FlashEffect>();
        // An effect already running is restarted at full strength rather than stacked; a new
        // component gets life from lifespan in Start.
        if(result)
        {
            result.life = lifespan;
        }
        else
        {
            result = target.AddComponent<FlashEffect>();
        }

        result.lifespan = lifespan;
        return result;
	}
	
	// Use this for initialization
	void Start () {
        life = lifespan;
		var ball = GetComponent<CountryBallBase>();
		if(ball){
			// A CountryBallBase supplies its own renderer; other objects fall back to the first
			// Renderer found on them or their children.
			renderer = ball.renderer;
		}else{
			renderer = GetComponentInChildren<Renderer>();
		}
		if(renderer == null){
			Destroy(this);
		}
		
		material = new Material(Shader.Find("Particles/Alpha Blended"));
	}
	
	// Update is called once per frame
	void Update () {
		life-=Time.deltaTime;
		if(renderer && life < 0)
		{
			Destroy(this);
		}
		// Alpha falls in step with the remaining life; with lifespan 2 and life 1 it is .5 * 1 / 2
		// = 0.25.
		material.SetColor ("_TintColor", new Color(.5f,.5f, .5f, .5f * life/lifespan));
		
		var list = new List<Material>();
		list.AddRange(renderer.sharedMaterials);
		int myMaterialCount = 0;
		for(int i=0; i < list.Count; ++i)
		{
			if(list[i] == material)
				myMaterialCount++;
		
		}
		
		// Appends the overlay only when the count found above is zero, so repeated frames never
		// add it twice.
		for(int i = 0; i < 1; ++i)
		{
			if(i < 1-myMaterialCount)
			list.Add(material);
		}
		
		renderer.sharedMaterials = list.ToArray();
	}

	void OnDestroy () {
		if(renderer)
		{
			var list = new List<Material>(renderer.sharedMaterials);
			list.Remove(material);
			renderer.sharedMaterials = list.ToArray();
		}
	}
}
