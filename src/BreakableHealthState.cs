using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A Codestage anticheat version of BreakableHealthState.
/// </summary>
public class BreakableHealthState : SpriteFlasher
{
    public ObscuredInt health = 3;

    protected List<Gib> gib_scripts = new List<Gib>();
    protected List<Breakable> breakable_scripts = new List<Breakable>();

    // prefabs will be instantiated during runtime for favorable physics behavior
    public GameObject[] gib_prefabs;
    public GameObject particle_effect_prefab;

    public AudioClip break_sound;
    [SerializeField] public AudioClip collision_sound;
    protected Rigidbody2D rigid_body_2d;
    public ObscuredVector3 offset;
    private ObscuredBool hit_the_ground;
    private ObscuredInt amount_of_collision_sounds_played;

    private void Awake()
    {
        if (CharacterManager.new_player_characters.Count > 0)
        {
            // When new player characters exist, this component is swapped for a
            // New_BreakableHealthState copied from it and then removed; Destroy only takes effect
            // at the end of the frame, so the rest of Awake still runs on this instance.
            this.gameObject.AddComponent<New_BreakableHealthState>().fromOldBreakbleHealthState(this);

            Destroy(this);
        }

        rigid_body_2d = GetComponent<Rigidbody2D>();
        if (GameManager.current_game_mode_type == GameMode.GameModeType.JunkShooting)
        {
            // Junk shooting gives thrown props light drag and two thirds of their gravity, so a
            // gravity scale of 1.5 becomes 1.0 and they hang longer in the air for scoring.
            rigid_body_2d.drag = 0.1f;
            rigid_body_2d.gravityScale /= 1.5f;
        }
        // Gibs are created once here as inactive children, so OnEnable can find them among the
        // children right after Awake.
        instantiateGibPrefabs();
    }

    private void OnEnable()
    {
        // Each enable appends the children again, so a second enable would list every gib and
        // nested breakable twice.
        getGibPrefabsAndNestedBreakables();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
    }
    // When the BreakableHealthState is enabled, we collect the Gibs created from the gib_prefabs and store them in "gib_scripts"
    // This also collects nested Breakables and stores them for the same reason
    protected void getGibPrefabsAndNestedBreakables()
    {
        foreach(Transform child in this.transform)
        {
            // Check the child for Gib scripts and save a reference
            Gib gibScript = child.GetComponent<Gib>();
            if(gibScript != null)
            {
                gib_scripts.Add(gibScript);
            }
            // Check the child for Breakable scripts and save a reference
            Breakable breakScript = child.GetComponent<Breakable>();
            if (breakScript != null)
            {
                breakable_scripts.Add(breakScript);
            }
        }

        // Finalization -> turn off all gibs and breakables
        foreach(Gib g in gib_scripts)
        {
            // Gibs and nested breakables stay hidden until this state breaks and launchGibs turns
            // them on.
            g.gameObject.SetActive(false);
        }

        foreach(Breakable b in breakable_scripts)
        {
            b.gameObject.SetActive(false);
        }
    }

    public void takeDamage(ObscuredInt amount_of_damage)
    {
        // The break sound plays on every hit, not only when the state reaches zero health.
        AudioManager.instance.playSound(this.gameObject, break_sound, false, true);
        // Health may go below zero; Breakable decides when the state is broken.
        health = health - amount_of_damage;
        startFlash();
    }

    // Launch the Gibs and spawn particle effects
    public void becomeBroken()
    {
        // With no gibs and no nested breakables, launchGibs is skipped.
        if(gib_scripts.Count > 0 || breakable_scripts.Count > 0)
        {
            launchGibs();
        }

        instantiateParticleEffect();
    }

    // initiates gibs and any nested breakables
    public void launchGibs()
    {
        // Taken before the loops so every gib and nested state gets the same speed the prop had at
        // the moment it broke.
        ObscuredVector2 launcher_velocity = new Vector2(rigid_body_2d.velocity.x, rigid_body_2d.velocity.y);
        for(ObscuredInt i = 0; i < gib_scripts.Count; i++)
        {
            gib_scripts[i].gameObject.SetActive(true);
            // Unparenting lets each gib move on its own and outlive this object if it is
            // destroyed.
            gib_scripts[i].transform.SetParent(null);// this will allow our gibs to act independently from our BreakableHealthState parent
            gib_scripts[i].launchGib(launcher_velocity);
        }

        for (ObscuredInt i = 0; i < breakable_scripts.Count; i++)
        {
            breakable_scripts[i].gameObject.SetActive(true);
            breakable_scripts[i].transform.SetParent(null);// this will allow our gibs to act independently from our BreakableHealthState parent

            // Now we have to launch the health state objects, which are the gameObjects that hold the BreakableHealthStates
            for(ObscuredInt j = 0; j < breakable_scripts[i].health_state_objects.Length; j++)
            {       
                // Every health state object of a nested breakable needs a Rigidbody2D or this line
                // throws.
                breakable_scripts[i].health_state_objects[j].GetComponent<Rigidbody2D>().velocity = launcher_velocity;
            } 
        }
    }

    public void instantiateParticleEffect()
    {
        if(particle_effect_prefab != null)
        {
            // The offset is added to this object's position so the effect can sit away from its
            // pivot.
            GameObject spawn = Instantiate(particle_effect_prefab, transform.position + offset, Quaternion.identity) as GameObject;
            spawn.transform.SetParent(null);
        }
    }

    public void instantiateGibPrefabs()
    {
        for(ObscuredInt i = 0; i < gib_prefabs.Length; i++)
        {
            GameObject new_gib_gameObject = Instantiate(gib_prefabs[i],  transform.position, Quaternion.identity) as GameObject;
            new_gib_gameObject.transform.SetParent(this.transform);
            // Kept inactive until launchGibs turns it on.
            new_gib_gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D collision_2d)
    {
        // In Survival the first contact is taken as the ground landing and makes no sound; in
        // other modes sounds start at the first contact. Either way at most two collision sounds
        // play per object.
        if (hit_the_ground && GameManager.current_game_mode_type == GameMode.GameModeType.Survival)
        {
            if(amount_of_collision_sounds_played < 2)
            {
                AudioManager.instance.playSound(this.gameObject, collision_sound, true, true);
                amount_of_collision_sounds_played++;
            }
        }
        else if(GameManager.current_game_mode_type != GameMode.GameModeType.Survival)
        {
            if (amount_of_collision_sounds_played < 2)
            {
                AudioManager.instance.playSound(this.gameObject, collision_sound, true, true);
                amount_of_collision_sounds_played++;
            }
        }

        // Set after the sound check so the first Survival contact stays silent.
        hit_the_ground = true;
        GameObject damaging_game_object = collision_2d.gameObject;
        ObscuredString collision_layer = LayerMask.LayerToName(damaging_game_object.layer);
        if (collision_layer == "Character" || collision_layer == "HandheldItem")
        {
            // Characters and handheld items go to the Breakable found in the parents, which needs
            // one to exist.
            GetComponentInParent<Breakable>().collideWithCharacter(damaging_game_object);
        }

        // Physical breakables take 10000 damage from any contact, which is meant to exceed any
        // state's health and break it in one hit.
        if (transform.root.gameObject.GetComponent<Breakable>() && transform.root.gameObject.GetComponent<Breakable>().should_break_on_any_collision)
        {
            AudioManager.instance.playSound(this.gameObject, break_sound, false, true);

            if (collision_layer == "Projectile")
            {
                transform.root.gameObject.GetComponent<Breakable>().takeDamage(10000, damaging_game_object);
            }
            else
            {
                transform.root.gameObject.GetComponent<Breakable>().takeDamage(10000, damaging_game_object);
            }
        }
    }
}
