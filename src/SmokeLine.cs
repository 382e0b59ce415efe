/*
 * Draws a drifting smoke trail with a LineRenderer. Each frame it adds a point at the current
 * position and ages every point by deltaTime, dropping expired ones. It then moves each point by
 * its velocity plus Perlin-noise turbulence. Points are written in reverse order, so the newest
 * point is the first vertex of the line.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmokeLine : MonoBehaviour {
	public List<ParticleSystem.Particle> points = new List<ParticleSystem.Particle>();

	public float turbulence;
	public Vector3 velocity;
	public int duration = 1;
	
	// Update is called once per frame
	void Update () {
		var ln = GetComponent<LineRenderer>();
		
		// Each point stores its velocity and lifetime in a particle struct; duration is whole
		// seconds.
		points.Add(new ParticleSystem.Particle{position = transform.position, velocity = velocity, remainingLifetime = duration, startLifetime = duration});
		
		for(int i=0;i<points.Count;i++)
		{
			ParticleSystem.Particle p = points[i];
			p.remainingLifetime -= Time.deltaTime;
			if(p.remainingLifetime < 0)
			{
				points.RemoveAt(0);
				// Steps the index back after a removal so that the element shifted into this slot
				// is not skipped.
				i--;
			}
			else
			{
				points[i] = p;
			}
		}
		

		ln.SetVertexCount(points.Count);

		for(int i = 0; i < points.Count; ++i)
		{
			var th = points[i];
			th.position += th.velocity * Time.deltaTime;
			th.position += new Vector3(Mathf.PerlinNoise(th.position.x, Time.time), Mathf.PerlinNoise(th.position.y, Time.time), Mathf.PerlinNoise(th.position.z, Time.time)) * turbulence * Time.deltaTime;
			ln.SetPosition(points.Count - i - 1, th.position);
			points[i] = th;
		}
	}
}
