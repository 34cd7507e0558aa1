/*
 * Weapon subclass that declares a protected one_projectile_is_gone flag; its Start and LateUpdate
 * overrides just call the Weapon versions.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Shotgun : Weapon {
    protected ObscuredBool one_projectile_is_gone;

    public override void Start(){
        base.Start();
    }

    public override void LateUpdate(){
        base.LateUpdate();
    }
}
