// Stand-in for UnityEngine.ParticleSystem (no rendering): the particle list only; particles age and move by their velocity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity, rotation3D;
            public float remainingLifetime, startLifetime, startSize;
            public Color32 startColor;
        }

        public struct EmitParams
        {
            public Vector3 position, velocity;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public float Evaluate(float time) { return constant; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxCurve startSize { get { return new MinMaxCurve { constant = system.startSize }; } }
        }

        public Color startColor = Color.white;
        public float startSpeed = 5, startSize = 1, startLifetime = 5;
        public int maxParticles = 1000;
        [NonSerialized] readonly List<Particle> particles = new List<Particle>();
        [NonSerialized] bool playing;

        public MainModule main { get { return new MainModule { system = this }; } }
        public int particleCount { get { return particles.Count; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { particles.Clear(); }

        /// <summary>New particles start at the transform, moving along its forward at startSpeed.</summary>
        public void Emit(int count)
        {
            EmitParams p = new EmitParams { position = transform.position, velocity = transform.forward * startSpeed };
            Emit(p, count);
        }

        public void Emit(EmitParams emitParams, int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { position = emitParams.position, velocity = emitParams.velocity, startColor = startColor, startSize = startSize,
                    startLifetime = startLifetime, remainingLifetime = startLifetime });
        }

        public int GetParticles(Particle[] array)
        {
            int n = Math.Min(array.Length, particles.Count);
            particles.CopyTo(0, array, 0, n);
            return n;
        }

        public void SetParticles(Particle[] array, int size)
        {
            particles.Clear();
            for (int i = 0; i < Math.Min(size, array.Length); i++) particles.Add(array[i]);
        }

        protected internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0) particles.RemoveAt(i); else particles[i] = p;
            }
        }
    }
}
