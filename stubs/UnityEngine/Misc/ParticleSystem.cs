// Stand-in for Unity's ParticleSystem: Emit adds particles at the system's position, they can be
// read back and rewritten; nothing moves, ages or is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public float remainingLifetime;
        }

        // Unity's default particle cap and start lifetime.
        private const int MAX_PARTICLES = 1000;
        private const float START_LIFETIME = 5f;

        private List<Particle> particle_list;
        private ParticleSystem particle_list_owner;

        // Live particles. A shallow copy of this component (e.g. by Instantiate) gets its own copy
        // of the list the first time it touches it instead of sharing the original's.
        private List<Particle> particles
        {
            get
            {
                if (!ReferenceEquals(particle_list_owner, this))
                {
                    particle_list = particle_list == null ? new List<Particle>() : new List<Particle>(particle_list);
                    particle_list_owner = this;
                }
                return particle_list;
            }
        }

        public Color startColor = Color.white;
        public bool enableEmission = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        // Stops emitting; particles already alive are kept.
        public void Stop()
        {
            isPlaying = false;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < MAX_PARTICLES; i++)
            {
                Particle particle = new Particle();
                particle.position = transform.position;
                particle.remainingLifetime = START_LIFETIME;
                particles.Add(particle);
            }
        }

        // Copies the live particles into the array; returns how many were copied.
        public int GetParticles(Particle[] particles)
        {
            if (particles == null)
                return 0;
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }

        // Replaces the live particles with the first size entries; ones with no lifetime left die.
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            if (particles == null)
                return;
            int count = Math.Min(Math.Min(size, particles.Length), MAX_PARTICLES);
            for (int i = 0; i < count; i++)
            {
                if (particles[i].remainingLifetime > 0f)
                    this.particles.Add(particles[i]);
            }
        }
    }
}
