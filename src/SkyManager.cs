/*
 * Drives a day/night sky from a sun direction fixed relative to the main camera. Start emits the
 * star system's full particle count once, saves those particles and stops emission. Update maps
 * the sun's angle from straight up to a 0..1 blend, feeds it to the background material, and uses
 * starAppearCurve to set star alpha, switching the star object on or off.
 */
using UnityEngine;

public class SkyManager :MonoBehaviour {
	public Vector3 sunSkyAngle;
	public Renderer background;
	public ParticleSystem starSystem;
	public AnimationCurve starAppearCurve;
	
	public ParticleSystem.Particle[] stars;
	
	// Use this for initialization
	void Start () {
		starSystem.Emit(starSystem.maxParticles);
		stars = new ParticleSystem.Particle[starSystem.maxParticles];
		starSystem.GetParticles(stars);
		
		starSystem.Stop();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 sunDirection = Camera.main.transform.rotation * Quaternion.Euler(sunSkyAngle) * Vector3.up;
		
		// The blend is 0 with the sun straight up, 0.5 at the horizon and 1 straight down.
		float blend = Vector3.Angle(Vector3.up, sunDirection) / 180;
		
		background.sharedMaterial.SetFloat("_Pointer", blend);
		
		Color newColor = new Color(starSystem.startColor.r, starSystem.startColor.g, starSystem.startColor.b, starAppearCurve.Evaluate(blend));
		
		if(newColor.a > 0 && !starSystem.gameObject.activeSelf)
		{

			starSystem.gameObject.SetActive(true);
			// The saved star layout is restored each time the stars are switched back on.
			starSystem.SetParticles(stars, starSystem.maxParticles);
		}else if(newColor.a == 0 && starSystem.gameObject.activeSelf)
		{
			starSystem.gameObject.SetActive(false);
		}
		// Multiplying by 0.5 halves every channel, including alpha.
		starSystem.GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", newColor * 0.5f);
	}
}
