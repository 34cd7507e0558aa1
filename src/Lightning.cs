/*
 * Simulates lightning in a dark scene. After a random wait between lightning_min and lightning_max
 * seconds, it plays thunder, clears the darkness overlay and whitens the three agent sprites.
 * After light_stays_for seconds it restores the darkness and blackens them. The lightning timer
 * keeps running during a flash, so a new flash can land before darkness returns without extending
 * the light.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Lightning : MonoBehaviour
{
    private ObscuredFloat lightning_timer;
    private ObscuredFloat light_timer;
    [SerializeField] private AudioClip thunder_sound;
    [SerializeField] protected SpriteRenderer darkness_sprite_renderer;
    [SerializeField] protected ObscuredFloat light_stays_for;
    [SerializeField] protected ObscuredFloat lightning_min;
    [SerializeField] protected ObscuredFloat lightning_max;
    private ObscuredBool lightning_happened;
    /// <summary>
    /// Exactly three renderers are needed, because both loops index 0 to 2.
    /// </summary>
    [SerializeField] protected SpriteRenderer[] agents_sprite_renderer = new SpriteRenderer[3];

    private void Awake()
    {
        light_timer = light_stays_for;
        // The first flash comes after a random delay, just like the later ones.
        lightning_timer = Random.Range(lightning_min, lightning_max);
    }

    private void Update()
    {
        lightning_timer -= Time.deltaTime;
        if (lightning_timer <= 0)
        {
            doLightningFlash();
            lightning_timer = Random.Range(lightning_min, lightning_max);
        }
        if (lightning_happened)
        {
            light_timer -= Time.deltaTime;
            if (light_timer <= 0)
            {
                doDarkness();
                // light_timer is reset only here, so every flash lasts light_stays_for measured
                // from the first flash that started it.
                light_timer = light_stays_for;
            }
        }
    }

    protected void doLightningFlash()
    {
        AudioManager.instance.playSound(gameObject, thunder_sound, false, false);
        for (ObscuredInt agents_i = 0; agents_i < 3; agents_i++)
        {
            // Alpha 0 makes the overlay fully transparent while the flash lasts.
            darkness_sprite_renderer.color = new Color(0, 0, 0, 0);
            agents_sprite_renderer[agents_i].color = Color.white;
        }
        lightning_happened = true;
    }

    protected void doDarkness()
    {
        for (ObscuredInt agents_i = 0; agents_i < 3; agents_i++)
        {
            // Full-alpha white shows the overlay sprite in its own colours again.
            darkness_sprite_renderer.color = Color.white;
            agents_sprite_renderer[agents_i].color = Color.black;
        }
        lightning_happened = false;
    }
}
