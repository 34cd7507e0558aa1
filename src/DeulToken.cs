/*
 * A collectible token that pays out its value once and then removes itself. Static tokens float
 * with no gravity and are collected when a projectile from the first player's weapon comes close,
 * which FixedUpdate checks each physics step. Moving tokens are collected on touching the ground;
 * a hit from a player-fired projectile instead doubles their value, shrinks them and kicks them
 * upward, until the value is large enough that the next hit collects them. Every collection path
 * goes through destroy(), which reports the earning to the game mode and to onDeulTokenCollected,
 * then plays effects and removes the object.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DeulToken : MonoBehaviour
{
    #region Enums
    public enum EarningMethod
    {
        BrokenBreakable = 0,
        CollectedStaticEarningObject = 100,
        CollectedMovingEarningObject = 200,
        AIKilled = 300,
        PlayerWin = 400,
        Tutorial = 500,
        Quest = 600,
        AISpared = 700,
        Headshot = 800,
        ShotRagdoll = 900,
        DisarmedEnemy = 1000,
        PlayerShotProjectile = 1100,
        PuppetCollision = 1200,
        GiftGaming = 1300,
    }
    #endregion



    #region Events
    /// <summary>
    /// Subscribers receive the Earning built in destroy(). This is a plain delegate field, so
    /// destroy() checks it for null before invoking it.
    /// </summary>
    public delegate void DeulTokenCollectedDelegate(Earning earning);
    public DeulTokenCollectedDelegate onDeulTokenCollected;
    #endregion



    #region Variables - Protected - Fixed
    // Components.
    public ObscuredBool is_static;
    #endregion



    #region Variables - Protected - Changable
    protected ObscuredInt deul_token_health = 3;

    // Components.
    public StatisticRecorder.EarningMethod earning_method;
    public ObscuredInt token_value = 1;
    #endregion



    #region Variables - Private
    // Used for Various calculations.
    ObscuredVector2 jump_force_on_projectile_collision;
    // Set once the token has paid out, so later calls before removal do nothing.
    bool is_collected;
    #endregion



    #region Variables - Exposed Private
    [SerializeField]
    AudioClip collision_sound;
    [SerializeField]
    AudioClip collect_sound;
    [SerializeField]
    AudioClip juggle_sound;
    [SerializeField]
    GameObject particle_system;
    List<GameObject> player_projectiles;
    #endregion




    #region Unity Functions
    void Awake()
    {
    }
    void Start()
    {
        // Static tokens become trigger colliders with no gravity, so they hang in place, and the
        // distance check in FixedUpdate collects them.
        if (is_static) {
            GetComponent<Collider2D>().isTrigger = true;
            GetComponent<Rigidbody2D>().gravityScale = 0f;
            earning_method = StatisticRecorder.EarningMethod.CollectedStaticEarningObject;
        }
        else {
            earning_method = StatisticRecorder.EarningMethod.CollectedMovingEarningObject;
        }

        // Keeps x and y but fixes z at 10, wherever the token was spawned.
        transform.position = new Vector3(transform.position.x, transform.position.y, 10);
    }
    void FixedUpdate()
    {
        // Only the first entry of new_player_characters is checked, and only when it is a
        // New_Player_ShootingType holding a New_Weapon; otherwise a cast gives null and nothing
        // happens.
        if (is_static && CharacterManager.new_player_characters.Count > 0) {
            New_Player_ShootingType player_script = CharacterManager.new_player_characters[0] as New_Player_ShootingType;

            if (player_script != null) {
                New_Weapon weapon_script = player_script.handheld_item_script as New_Weapon;

                if (weapon_script != null) {
                    List<GameObject> projectiles = weapon_script.active_projectiles;

                    // The loop keeps going after destroy(), but destroy() pays out only once
                    // before the object is removed at the end of the frame.
                    for (int x = 0; x < projectiles.Count; x++) {
                        // A projectile counts when its centre is under 0.75 units from the token's
                        // centre, so 0.6 away collects and 0.8 does not. Null entries are skipped.
                        if (projectiles[x] != null && Vector2.Distance(transform.position, projectiles[x].transform.position) < 0.75f) {
                            destroy();
                        }
                    }
                }
            }
        }
    }
    #endregion



    #region Collision Functions
    void OnCollisionEnter2D(Collision2D collision_2d)
    {
        // Plays on every collision, including the ground contact that collects the token.
        AudioManager.instance.playSound(gameObject, collision_sound, true, true);

        // A case-sensitive substring match, so any object whose name contains Ground collects the
        // token.
        if (collision_2d.gameObject.name.Contains("Ground")) {
            destroy();
        }
        // Each link is tested in turn, so the chain stops at the first missing piece. Only
        // projectiles whose creator's character has New_Player_ShootingType pass.
        if (collision_2d.gameObject.GetComponent<New_Projectile>() && collision_2d.gameObject.GetComponent<New_Projectile>().damage_info != null && collision_2d.gameObject.GetComponent<New_Projectile>().damage_info.who_created_me != null
            && collision_2d.gameObject.GetComponent<New_Projectile>().damage_info.who_created_me.character_object != null && collision_2d.gameObject.GetComponent<New_Projectile>().damage_info.who_created_me.character_object.GetComponent<New_Player_ShootingType>()) {
            // Static tokens die, while other tokens grow and bounce.
            if (is_static) {
                destroy();
            }
            else {
                // Starting from 1, five hits give 2, 4, 8, 16, 32. On the sixth hit 32 is not
                // under 25, so the token pays out and returns before the bounce and the health
                // decrement.
                if (token_value < 25) {
                    token_value *= 2;
                }
                else {
                    destroy();
                    return;
                }
                // Each hit divides the scale by 1.25, so after five hits the token is about a
                // third (1/1.25^5 ≈ 0.33) of its starting size.
                transform.localScale /= 1.25f;
                // Velocity is cleared first so the kick gives the same bounce whatever the token
                // was doing. The force's y lies between 4 and 10, so it always points upward.
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                jump_force_on_projectile_collision = new Vector2(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(4f, 10f));
                GetComponent<Rigidbody2D>().AddForce(jump_force_on_projectile_collision);
                // Spawns the PuppetBlock prefab from Resources at the first contact point of this
                // collision.
                GameObject.Instantiate(Resources.Load<GameObject>("PuppetBlock"), collision_2d.contacts[0].point, Quaternion.identity);
                AudioManager.instance.playSound(gameObject, juggle_sound, true, true);
            }
            deul_token_health--;
        }
    }
    #endregion



    #region Functions - Helpers
    void destroy()
    {
        // Every collection path calls here, and this flag stops a second call from paying again
        // before Destroy takes effect.
        if (is_collected) {
            return;
        }
        is_collected = true;

        // The game mode is told only when new_game_mode is null; the delegate below is raised
        // either way.
        if (GameManager.new_game_mode == null) {
            GameManager.game_mode.playerCollectedDeulToken(token_value, earning_method, DateTime.UtcNow);
        }
        Earning earning = new Earning(token_value, DateTime.UtcNow);

        if (onDeulTokenCollected != null) {
            onDeulTokenCollected(earning);
        }

        GameObject ps = GameObject.Instantiate(particle_system, transform.position, transform.rotation);
        AudioManager.instance.playSound(gameObject, collect_sound, false, true);
        // Unity removes the object at the end of the frame, after the particle effect and the
        // collect sound have been started.
        Destroy(gameObject);
    }
    #endregion



    #region Collection Functions
    public class Earning
    {
        #region Variables - Public
        public ObscuredInt deul_token_value;
        public DateTime collection_datetime;
        #endregion



        #region Constructors
        public Earning(ObscuredInt the_deul_token_value, DateTime the_collection_datetime)
        {
            deul_token_value = the_deul_token_value;
            collection_datetime = the_collection_datetime;
        }
        #endregion



        #region Functions - Overridden
        public override string ToString()
        {
            // A zero value prints as empty earning. Otherwise a value of 4 prints as Earning
            // Value: 4, Collected On: followed by the UTC time.
            if (deul_token_value == default(int)) {
                return "empty earning";
            }

            return "Earning Value: " + deul_token_value + ", Collected On: " + collection_datetime;
        }
        #endregion
    }
    #endregion
}
