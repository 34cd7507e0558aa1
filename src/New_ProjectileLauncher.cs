using UnityEngine.Networking;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class New_ProjectileLauncher: New_Weapon {
	/// <summary>
	/// Each override below only forwards to New_Weapon, keeping the base behaviour unchanged for
	/// launchers.
	/// </summary>
	public override void Awake () {
		base.Awake();
	}
	
	public override void Start () {
		base.Start();
	}

	public override void Update() {
		base.Update();
	}

	protected override void adjustBulletSpeed(
		ObscuredInt the_bullet_speed_skill,
		ObscuredInt the_maximum_bullet_speed_skill) {
		base.adjustBulletSpeed(the_bullet_speed_skill, the_maximum_bullet_speed_skill);
	}

	/// <summary>
	/// Adjust the firerate based on the projectile launcher/character.
	/// </summary>
	/// <param name="the_maximum_fire_rate_duration">The maximum fire rate range.</param>
	/// <param name="the_minimum_fire_rate_duration">The minimum fire rate range.</param>
	/// <param name="the_fire_rate_skill">The skill integer to indicate how the two numbers interpolate</param>
	/// <param name="the_maximum_fire_rate_skill">The maximum value for the skill</param>
	protected override void adjustFireRate(
		ObscuredFloat the_maximum_fire_rate_duration,
		ObscuredFloat the_minimum_fire_rate_duration,
		ObscuredInt the_fire_rate_skill,
		ObscuredInt the_maximum_fire_rate_skill) {
		base.adjustFireRate(the_maximum_fire_rate_duration, the_minimum_fire_rate_duration, the_fire_rate_skill, the_maximum_fire_rate_skill);
	}

	/// <summary>
	/// Adjust the probability that the projectile will fire after the launcher collides into terrain
	/// </summary>
	protected override void adjustFireAfterGroundCollisionChance() {
		base.adjustFireAfterGroundCollisionChance();
	}

	protected override void spawnProjectileWaste() {
		base.spawnProjectileWaste();
	}

	protected override GameObject instantiateProjectile(int index, GameObject launch_point_object) {
		return base.instantiateProjectile(index, launch_point_object);
	}
}
