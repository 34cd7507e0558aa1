/*
 * A critter that bursts into flying body parts when killed. Awake caches every child Rigidbody2D,
 * inactive ones included. On each physics step it kills itself when an active projectile of the
 * first character's weapon comes within 0.75 units. Trigger contacts also kill it, from
 * projectiles, breakables, gibs or fast-moving dead characters. kill records an achievement, plays
 * the death sound, detaches and flings the cached parts, optionally spawns blood, and destroys the
 * scorpion.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Scorpion : Critter {
    Rigidbody2D[] body_parts;
    [SerializeField]
    ObscuredFloat explosion_force_x = (250f);
    [SerializeField]
    ObscuredFloat explosion_force_y = (250f);

    ////////////////////////////////////////////////////////////////////////////////
    // INITIALIZATION //////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Awake is called when the script instance is being loaded
    protected override void Awake() {
        base.Awake();
        // Passing true includes inactive children, so parts hidden while the scorpion is alive are
        // still found and switched on in kill.
        body_parts = GetComponentsInChildren<Rigidbody2D>(true);
    }

    ////////////////////////////////////////////////////////////////////////////////
    // UPDATE EVENTS ///////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    // Update is called once per frame
    protected override void Update() {
        base.Update();
    }

    // FixedUpdate is called every fixed framerate frame
    void FixedUpdate() {
        // death by bullets nearby
        Player_SurvivalGameMode player = GameMode.character_scripts[0] as Player_SurvivalGameMode;
        // Both casts use as, so if the first character is not a Player_SurvivalGameMode, or its
        // item is not a Weapon, the check is simply skipped.
        if (player != null) {
            Weapon player_weapon = player.handheld_item_script as Weapon;
            if (player_weapon != null) {
                List<GameObject> active_bullets_copy = player_weapon.active_projectiles;

                for (int i = 0; i < active_bullets_copy.Count; i++) {
                    // wait for the projectile to get near before running kill()
                    if (Vector2.Distance(transform.position, active_bullets_copy[i].transform.position) < 0.75f) {
                        kill();
                    }
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    // COLLISION EVENTS ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    protected override void OnTriggerEnter2D(Collider2D collider_2d) {
        base.OnTriggerEnter2D(collider_2d);
        // Since && binds tighter than ||, this reads as: tagged Projectile, or on the Projectile
        // layer, or a Character-layer collider whose root BaseCharacter is dead and moving faster
        // than 3 on x or y, or tagged Breakable, or tagged Gib. A dead body sliding at (4, 0)
        // kills the scorpion; one at (2, 2) does not.
        if (collider_2d.CompareTag("Projectile") || collider_2d.gameObject.layer == LayerMask.NameToLayer("Projectile") || collider_2d.gameObject.layer == LayerMask.NameToLayer("Character") && collider_2d.transform.root.GetComponent<BaseCharacter>() != null && collider_2d.transform.root.GetComponent<BaseCharacter>().is_dead && (Mathf.Abs(collider_2d.attachedRigidbody.velocity.x) > 3 || Mathf.Abs(collider_2d.attachedRigidbody.velocity.y) > 3) || collider_2d.CompareTag("Breakable") || collider_2d.CompareTag("Gib")) {
            kill();
        }
    }

    protected override void OnTriggerStay2D(Collider2D collider_2d) {
        base.OnTriggerStay2D(collider_2d);
    }

    protected override void OnTriggerExit2D(Collider2D collider_2d) {
        base.OnTriggerExit2D(collider_2d);
    }

    ////////////////////////////////////////////////////////////////////////////////
    // CUSTOM FUNCTIONS ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////////////////////////

    protected void kill() {
        AchievementInventory.acquireAchievement("Survival Egypt Critter Scorpion Died");
        AudioManager.instance.playSound(gameObject, death_sound);
        // A new root object collects the parts, so they remain after the scorpion itself is
        // destroyed below.
        GameObject scorpion_body_parts = new GameObject(name + "BodyParts");
        foreach (Rigidbody2D body_part in body_parts) {
            body_part.transform.SetParent(scorpion_body_parts.transform);
            // Reactivated because the cache includes children that were inactive.
            body_part.gameObject.SetActive(true);
            // Each axis is drawn independently between minus and plus its force, −250 to 250 by
            // default, and a torque of up to 25 either way is added.
            ObscuredVector2 random_force_vec = new Vector2(Random.Range((float)-explosion_force_x, (float)explosion_force_x), Random.Range((float)-explosion_force_y, (float)explosion_force_y));
            body_part.AddForce(random_force_vec);
            body_part.AddTorque(Random.Range(-25f, 25f));
        }
        // The stain is spawned at the scorpion's position and given a blood_amount of 1.
        if (blood_on_death) {
            GameObject blood_to_instantiate = (GameObject)Instantiate(blood_prefab, transform.position, Quaternion.identity);
            blood_to_instantiate.GetComponent<BloodDropToStain>().blood_amount = 1f;
        }
        Destroy(gameObject);
    }
}
