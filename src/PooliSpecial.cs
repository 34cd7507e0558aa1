/*
 * Makes the held weapon fire rapidly under slow motion. Update caches the player's handheld item
 * as a Weapon, and stops the special once the item is lost or its ammo runs out. When startSpecial
 * succeeds it enables slow motion, then saves and overrides the draw duration and fire rate.
 * stopSpecial restores those values.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PooliSpecial : CharacterSpecial
{
	Player_SurvivalGameMode player_survival_script;
	Weapon weapon;

	ObscuredFloat saved_fire_rate;
	ObscuredFloat saved_draw_duration;

    public void Awake()
    {
        player_survival_script = GetComponent<Player_SurvivalGameMode>();
    }

    public override void Update()
	{
        base.Update();

        if (weapon == null)
        {
            // The as-cast gives null when the handheld item is not a Weapon, so this lookup
            // repeats every frame until a weapon is held.
            weapon = player_survival_script.handheld_item_script as Weapon;
        }

		else if (player_survival_script.has_lost_handheld_item == true || weapon.current_ammo_count < 1)
		{
			stopSpecial();
		}
	}

	public override void startSpecial()
	{
        base.startSpecial();
        
        if (is_using_special == true)
        {
            AchievementInventory.acquireAchievement("Survival Player Activated Pooli Special Move");
            
            TimeManager.instance.EnableStaticSlowMotion(0.1f, 200, "Pooli's special slow motion event started");

            saved_draw_duration = weapon.calculated_draw_duration;
            // The value is saved before it is overridden so stopSpecial can put it back. A draw
            // duration of zero lets the weapon fire without its draw delay.
            weapon.calculated_draw_duration = 0;

            saved_fire_rate = weapon.fire_rate;
            weapon.fire_rate = 0.01f;
        }
	}

	public override void stopSpecial()
	{
        // The restore below runs only when a special was active before this call, so slow motion
        // and the saved values are touched once per activation.
        bool was_using_special = is_using_special;
        base.stopSpecial();

        if (was_using_special == true && is_using_special == false)
        {
            TimeManager.instance.DisableStaticSlowMotion(200, "Pooli's special slow motion event stopped");

            weapon.calculated_draw_duration = saved_draw_duration;
            weapon.fire_rate = saved_fire_rate;
        }
	}
}
