/*
 * Subclass of Weapon in which every override, from the Unity callbacks and collision and trigger
 * handlers to spawnProjectileWaste and fire, only calls the base version, so it behaves exactly
 * like Weapon.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ProjectileLauncher : Weapon {

    public override void Awake(){
        base.Awake();
    }

    public override void Start(){
        base.Start();
    }

    public override void FixedUpdate(){
        base.FixedUpdate();
    }

    public override void LateUpdate(){
        base.LateUpdate();
    }

    public override void OnCollisionEnter2D(Collision2D collision_2d){
        base.OnCollisionEnter2D(collision_2d);
    }

    public override void OnTriggerEnter2D(Collider2D collider_2d){
        base.OnTriggerEnter2D(collider_2d);
    }

    protected override void spawnProjectileWaste(){
        base.spawnProjectileWaste();
    }

    public override void fire(){
        base.fire();
    }
}
