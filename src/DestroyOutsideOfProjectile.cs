/*
 * Destroys its object after its particles run out, as the plain cleanup does. Once emission has
 * started and the object has no parent, it first switches emission off, so the remaining particles
 * fade.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class DestroyOutsideOfProjectile : MonoBehaviour
{
    private ParticleSystem particle_system;

    private ObscuredBool started_emitting = false;

    private ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];

    private void Awake()
    {
        particle_system = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (!started_emitting && particle_system.GetParticles(particles) > 0)
        {
            started_emitting = true;
        }

        if (started_emitting && transform.parent == null)
        {
            // This line runs every frame while the object is unparented; assigning false again has
            // no further effect.
            particle_system.enableEmission = false;
        }

        if (started_emitting && particle_system.GetParticles(particles) == 0)
        {
            Destroy(this.gameObject);
        }

    }
}
