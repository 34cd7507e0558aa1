/*
 * Sets up one health state of a breakable by copying its settings from a BreakableHealthState. It
 * spawns its gib prefabs as hidden children and gathers each direct child that carries a Gib or
 * New_Breakable so they can be released later. fromOldBreakbleHealthState has to run first,
 * because it assigns the rigid body, the parent breakable and the collected pieces that the other
 * methods use. takeDamage only lowers health, plays the sound and flashes. becomeBroken is a
 * separate call that launches the hidden pieces with this body's current velocity and spawns a
 * particle effect.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class New_BreakableHealthState : SpriteFlasher {
	public AudioClip break_sound;
    [SerializeField] private AudioClip collision_sound;
	/// <summary>
	/// Assigned in fromOldBreakbleHealthState; launchGibs reads its velocity, so that call must
	/// have run before the object breaks.
	/// </summary>
	protected Rigidbody2D rigid_body_2d;

    protected New_Breakable parent_breakable;

    public GameObject[] gib_prefabs;
    protected List<Gib> gib_scripts = new List<Gib>();
    protected List<New_Breakable> breakable_scripts = new List<New_Breakable>();
    public GameObject particle_effect_prefab;

	public ObscuredInt health = 3;
    public ObscuredVector3 offset;
    /// <summary>
    /// Stays false until the first collision; in Survival mode that first collision plays no sound.
    /// </summary>
    private ObscuredBool hit_the_ground;
    /// <summary>
    /// Both mode branches share this counter, so at most two collision sounds play over this
    /// object's life.
    /// </summary>
    private ObscuredInt amount_of_collision_sounds_played;

	public New_BreakableHealthState() {}
	public override void Start() {
		base.Start();
	}
	public override void Update() {}
    /// <summary>
    /// Scans direct children only, not grandchildren, and hides what it finds so the pieces stay
    /// invisible until launchGibs reactivates them. It runs after instantiateGibPrefabs, so freshly
    /// spawned gibs are collected too when they carry a Gib component.
    /// </summary>
    protected void getGibPrefabsAndNestedBreakables() {
        foreach (Transform child in transform) {
            Gib gib_script = child.GetComponent<Gib>();
            if (gib_script != null) {
                gib_scripts.Add(gib_script);
            }
            New_Breakable breakable_script = child.GetComponent<New_Breakable>();
            if (breakable_script != null) {
                breakable_scripts.Add(breakable_script);
            }
        }

        foreach (Gib gib_script in gib_scripts) {
            gib_script.gameObject.SetActive(false);
        }
        foreach (New_Breakable breakable_script in breakable_scripts) {
            breakable_script.gameObject.SetActive(false);
        }
    }
	/// <summary>
	/// Health can drop to zero or below here without anything breaking; the flash only starts while
	/// the object is active.
	/// </summary>
	public void takeDamage(ObscuredInt amount_of_damage) {
        AudioManager.instance.playSound(gameObject, break_sound);
		health -= amount_of_damage;
		if (gameObject.activeSelf) {
			startFlash();
		}
    }
    public void becomeBroken() {
        // launchGibs is skipped when nothing was collected, so a piece with no children only
        // spawns its effect.
        if (gib_scripts.Count > 0 || breakable_scripts.Count > 0) { launchGibs(); }
        instantiateParticleEffect();
    }
    public void launchGibs() {
        // Snapshot of this body's velocity, for example (3, -2), which every gib and nested
        // breakable inherits.
        ObscuredVector2 gib_initial_velocity = new Vector2(rigid_body_2d.velocity.x, rigid_body_2d.velocity.y);

        for (ObscuredInt x = CC.Zero; x < gib_scripts.Count; x++) {
            gib_scripts[x].gameObject.SetActive(true);
            // Unparented so the piece moves on its own instead of following this object.
            gib_scripts[x].transform.SetParent(null);
            gib_scripts[x].launchGib(gib_initial_velocity);
        }
        for (ObscuredInt x = CC.Zero; x < breakable_scripts.Count; x++) {
            breakable_scripts[x].gameObject.SetActive(true);
            breakable_scripts[x].transform.SetParent(null);
            ObscuredInt j = CC.Zero;
            // Nested breakables get the velocity set directly on the Rigidbody2D of each
            // health-state object rather than through launchGib.
            while (j < breakable_scripts[x].health_state_objects.Length) {
                breakable_scripts[x].health_state_objects[j].GetComponent<Rigidbody2D>().velocity = gib_initial_velocity;
                j++;
            }
        }
    }
    public void instantiateParticleEffect() {
        if (particle_effect_prefab != null) {
            // Spawned at the position shifted by offset, e.g. (2, 1, 0) plus (0, 0.5, 0) gives (2,
            // 1.5, 0), and left at the scene root.
            GameObject new_particle_system_game_object = Instantiate(particle_effect_prefab, transform.position + offset, Quaternion.identity) as GameObject;
            new_particle_system_game_object.transform.SetParent(null);
        }
    }
    public void instantiateGibPrefabs() {
        for (ObscuredInt x = CC.Zero; x < gib_prefabs.Length; x++) {
            GameObject new_gib_game_object = Instantiate(gib_prefabs[x], transform.position, Quaternion.identity) as GameObject;
            // Parented and deactivated so the child scan that follows collects them and launchGibs
            // can release them.
            new_gib_game_object.transform.SetParent(transform);
            new_gib_game_object.SetActive(false);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision_2d) {
        parent_breakable.OnCollisionEnter2D(collision_2d);
        // In Survival mode the first collision is silent and sound starts from the second; other
        // modes play from the first. Either way the shared counter caps the sounds at two.
        if (hit_the_ground && GameManager.current_game_mode_type == GameMode.GameModeType.Survival) {
            if (amount_of_collision_sounds_played < 2) {
                AudioManager.instance.playSound(gameObject, collision_sound, true);
                amount_of_collision_sounds_played++;
            }
        } 
        else if (GameManager.current_game_mode_type != GameMode.GameModeType.Survival) {
            if (amount_of_collision_sounds_played < 2) {
                AudioManager.instance.playSound(gameObject, collision_sound, true);
                amount_of_collision_sounds_played++;
            }
        }
        hit_the_ground = true;
    }
    public void fromOldBreakbleHealthState(BreakableHealthState health_state) {
		flash_amount = health_state.flash_amount;
		flash_duration = health_state.flash_duration;
		break_sound = health_state.break_sound;
		collision_sound = health_state.collision_sound;
		gib_prefabs = health_state.gib_prefabs;
        health = health_state.health;
        offset = health_state.offset;
        // Prefers a New_Breakable on this object and falls back to one on a parent.
        parent_breakable = GetComponent<New_Breakable>() ?? GetComponentInParent<New_Breakable>();
        rigid_body_2d = GetComponent<Rigidbody2D>();
        if (GameManager.current_game_mode_type == GameMode.GameModeType.JunkShooting) {
            rigid_body_2d.drag = 0.1f;
            // Dividing by 1.5 turns a gravity scale of 1.5 into 1, so the body falls more slowly
            // in JunkShooting.
            rigid_body_2d.gravityScale /= 1.5f;
        }
        instantiateGibPrefabs();
        getGibPrefabsAndNestedBreakables();        
	}
}
