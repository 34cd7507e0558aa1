/*
 * Turns falling blood particles into stains. Each frame it spawns a stain prefab wherever a
 * particle drops below the ground line, removes that particle and plays one splat sound. It then
 * emits one new particle while its blood budget lasts, or every frame when endless.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(ParticleSystem))]
public class BloodDropToStain : MonoBehaviour 
{
    public ObscuredBool is_endless;
    /// <summary>
    /// Seconds of emission left when not endless; at one particle per frame, 10 at 60 fps gives
    /// about 600 drops.
    /// </summary>
    public ObscuredFloat blood_amount = 10;
    public ObscuredFloat y_offset = 0;
    private ObscuredBool sound_played;

    /// <summary>
    /// GetParticles fills at most this many entries, so only the first 1000 live particles are
    /// checked.
    /// </summary>
    private ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];

    [SerializeField] private GameObject blood_stain_prefab;

    private GameObject ground;
    private ParticleSystem particle_system;

    [SerializeField] private AudioClip[] splat_sounds;

    private void Awake()
    {
        ground = GameObject.Find("Ground");
        particle_system = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        ObscuredInt particles_length = particle_system.GetParticles(particles);

        for (ObscuredInt i = 0; i < particles_length; i++)
        {
            ParticleSystem.Particle particle = particles[i];

            if (particle.position.y < ground.transform.position.y + y_offset)
            {
                GameObject blood = Instantiate(blood_stain_prefab, particle.position, Quaternion.identity) as GameObject;
                blood.isStatic = true;

                if (!sound_played)
                {
                    AudioManager.instance.playSound(gameObject, splat_sounds[Random.Range(0, splat_sounds.Length)], false, true);
                    sound_played = true;
                }

                // Zero lifetime makes the system remove the particle once SetParticles writes the
                // buffer back, so each drop leaves one stain.
                particle.remainingLifetime = 0;
            }

            particles[i] = particle;
        }

        particle_system.SetParticles(particles, particles_length);

        if (!is_endless)
        {
            if(blood_amount > 0)
            {
                blood_amount -= Time.deltaTime;
                particle_system.Emit(1);
                
            }
        }

        else
        {
            particle_system.Emit(1);
        }
    }
}
