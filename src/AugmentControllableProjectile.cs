/*
 * Lets the player steer their weapon's live projectiles by touch. Update caches the force of the
 * weapon held by the first player. While touch 0 is down, FixedUpdate turns each of that weapon's
 * active projectiles toward the touched world point and sets its velocity along that heading.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
public class AugmentControllableProjectile : AugmentObject
{
    [SerializeField]
    [Range(1, Mathf.Infinity)]
    private float projectile_speed_limit;
    /// <summary>
    /// Refreshed in Update and read in FixedUpdate. It keeps its last value on frames when the held
    /// item is not a Weapon.
    /// </summary>
    private ObscuredFloat weapon_force;
    public override void Awake()
    {
        base.Awake();
    }
    public override void Start()
    {
        base.Start();
    }
    public override void Update()
    {
        base.Update();
        if (GameMode.player_scripts[0] != null)
        {
            Weapon weapon = (GameMode.player_scripts[0] as Player_SurvivalGameMode).handheld_item_script as Weapon;
            if (weapon != null) weapon_force = weapon.force;
        }
    }
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (MobileInput.getTouch(0) && GameMode.player_scripts[0] != null
            && ((GameMode.player_scripts[0] as Player_SurvivalGameMode).handheld_item_script as Weapon) != null)
        {
            foreach(GameObject projectile in ((GameMode.player_scripts[0] as Player_SurvivalGameMode).handheld_item_script as Weapon).active_projectiles)
            {
                // The touch's screen position is mapped to world space and cut down to x and y.
                // This gives the point each projectile turns toward.
                ObscuredVector2 target_position = (Vector2)Camera.main.ScreenToWorldPoint(MobileInput.getTouchPosition(0));
                Rigidbody2D rb = projectile.GetComponent<Rigidbody2D>();
                // Rigidbody2D.rotation is in degrees.
                rb.rotation = Mathf.Atan2(target_position.y - rb.position.y, target_position.x - rb.position.x) * Mathf.Rad2Deg;
                // Converts the degree rotation back to radians, so Cos and Sin give the unit
                // heading vector.
                ObscuredFloat angle = rb.rotation * Mathf.PI / 180;
                ObscuredFloat dx = Mathf.Cos(angle);
                ObscuredFloat dy = Mathf.Sin(angle);
                // Speed equals weapon_force / projectile_speed_limit, so force 20 with limit 4
                // gives speed 5. The Range attribute keeps the limit at 1 or more in the
                // inspector, so an inspector-set limit gives a speed no larger than the force.
                rb.velocity = new Vector2(dx * weapon_force / projectile_speed_limit,
                         dy * weapon_force / projectile_speed_limit);
            }
        }
    }
    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void OnDisable()
    {
        base.OnDisable();
    }
    public override void activateAugment()
    {
        base.activateAugment();
    }
    public override void deactivateAugment()
    {
        base.deactivateAugment();
    }
}
