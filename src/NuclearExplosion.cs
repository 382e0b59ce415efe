/*
 * Animates a mushroom-cloud top. Each frame the particle system rises by riseSpeed, and every live
 * particle is rolled around a ring of the given radius in its own vertical plane, giving a
 * churning cap.
 */
using UnityEngine;

public class NuclearExplosion : MonoBehaviour
{
    public ParticleSystem mushroomTop;
    public float riseSpeed = 2;
    public float radius = 18;
    public float spinSpeed = 120;

    private void Update()
    {
        mushroomTop.transform.localPosition += new Vector3(0, riseSpeed * Time.deltaTime, 0);

        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[mushroomTop.particleCount];
        int count = mushroomTop.particleCount;
        mushroomTop.GetParticles(particles);
        for (int m = 0; m < count; m++)
        {
            ParticleSystem.Particle particle = particles[m];

            Vector3 dirVec = particle.position;
            dirVec.z = 0;
            // Rotate the particle into a frame where its XY direction is up, shift it down by
            // radius, spin it about X at spinSpeed degrees per second, then shift it back and
            // rotate out; each particle thus orbits a circle centred radius units out along its
            // direction.
            Quaternion rotQtn = Quaternion.FromToRotation(Vector3.up, dirVec);

            Vector3 angularPos = Quaternion.Inverse(rotQtn) * particle.position;
            angularPos.y -= radius;
            angularPos = Quaternion.Euler(-spinSpeed * Time.deltaTime, 0, 0) * angularPos;
            angularPos.y += radius;

            particle.position = rotQtn * angularPos;

            particles[m] = particle;
        }
        mushroomTop.SetParticles(particles, count);
    }
}
