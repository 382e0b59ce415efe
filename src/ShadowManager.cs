/*
 * Draws a shadow for every enabled ShadowObject as one hand-built particle, and rebuilds them all
 * each frame. Each shadow is projected straight toward the world origin onto a sphere of radius
 * ground and turned to lie on that surface. The particle system's own emission is replaced by
 * SetParticles.
 */
using UnityEngine;

public class ShadowManager : MonoBehaviour {
    public float ground = 68;
    public Vector3 angle;

    ParticleSystem particleSys;
	
	// Use this for initialization
	void Start ()
    {
        particleSys = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        ParticleSystem.Particle[] list = new ParticleSystem.Particle[ShadowObject.list.Count];
        for(int i=0;i<ShadowObject.list.Count;i++)
        {
            ShadowObject shadow = ShadowObject.list[i];
            Transform t = ShadowObject.list[i].transform;
            
            ParticleSystem.Particle p;
            p  = new ParticleSystem.Particle();
            p.startColor = particleSys.startColor;
            // Remaining lifetime equals start lifetime, so every particle is shown at full life;
            // the set is rebuilt next frame anyway.
            p.startLifetime = p.remainingLifetime = 1;
            // Uses only the x scale, matching a circular shadow.
            p.startSize = shadow.size * t.transform.localScale.x;
            // Turns the particle's up axis to point along the object's direction from the origin,
            // then applies the extra angle.
            p.rotation3D = (Quaternion.FromToRotation(Vector3.up, t.position) * Quaternion.Euler(angle)).eulerAngles;
            
            // With ground 68, an object at (0,100,0) casts its shadow at (0,68,0).
            p.position = t.position.normalized * ground;
            
           list[i] = p;
        }
        particleSys.SetParticles(list, list.Length);




	}
}
