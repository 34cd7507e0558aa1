/*
 * Destroys its object once the particle system has emitted and then run out of live particles; a
 * system that never produces a particle keeps the object alive.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class DestroyOnParticlesEnd : MonoBehaviour 
{
    private ParticleSystem particle_system;

    private ObscuredBool started_emitting = false;

    private ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];

    private void Awake()
    {
        particle_system = GetComponent<ParticleSystem>();
    }

    private void Update ()
    {
        if (!started_emitting && particle_system.GetParticles(particles) > 0)
        {
            started_emitting = true;
        }

        // Only zero versus nonzero matters here, so the buffer size does not affect this check.
        if (started_emitting && particle_system.GetParticles(particles) == 0)
        {
            Destroy(this.gameObject);
        }

    }
}
