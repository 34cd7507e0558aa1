/*
 * Runs a one-shot event for the alley scene. While AlleyScene.event_started is false, the object
 * hops to a random spot near the camera every particles_appearing_period seconds. The first
 * projectile to enter its trigger sets that flag, which stops both the hopping and any further
 * triggers.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AlleyParticlesEvent : MonoBehaviour
{
    AlleyScene scene_script;
    [SerializeField]
    private ObscuredFloat particles_appearing_period;
    private ObscuredFloat timer;
    [SerializeField]
    private GameObject particles_to_spawn_on_activation;

    void Awake()
    {
        scene_script = FindObjectOfType<AlleyScene>();
        timer = particles_appearing_period;
    }

    void Update()
    {
        if (!scene_script.event_started)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                timer = particles_appearing_period;

                // Picks a random point within 7 units horizontally and 3 vertically of the camera;
                // with the camera at (2,1), x falls in [-5,9] and y in [-2,4].
                transform.position = new Vector2(Random.Range(Camera.main.transform.position.x - 7, Camera.main.transform.position.x + 7), Random.Range(Camera.main.transform.position.y - 3, Camera.main.transform.position.y + 3));
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider_2d)
    {
        if (!scene_script.event_started && collider_2d.tag == "Projectile")
        {
            // Only a projectile whose DamageInfo creator carries New_Player_ShootingType earns the
            // achievement and marks the AI character to be attacked; any other projectile still
            // starts the event.
            if (collider_2d.gameObject.GetComponent<DamageInfo>() && collider_2d.gameObject.GetComponent<DamageInfo>().who_created_me.character_object.GetComponent<New_Player_ShootingType>())
            {
                AchievementInventory.acquireAchievement("Survival Alley Shot The Matrix Symbols");
                scene_script.will_attack_ai_character = true;
            }

            AudioManager.instance.playSound(gameObject, GetComponent<AudioSource>().clip, false, true);

            GetComponent<ParticleSystem>().Stop();
            GameObject particles = Instantiate(particles_to_spawn_on_activation, transform.position, transform.rotation);
            particles.SetActive(true);
            scene_script.event_started = true;
        }
    }
}
