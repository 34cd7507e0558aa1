/*
 * Turns on homing for projectiles fired by the player characters' weapons. Start collects the
 * Weapon held by each player character into active_weapons. Every Update merges those weapons'
 * active_projectiles into a fresh list and sets is_homing on each one's Projectile component.
 */
using UnityEngine;
using System.Collections.Generic;

public class AugmentHomingProjectiles : AugmentObject
{
    public List<Weapon> active_weapons = new List<Weapon>();
    public override void Awake()
    {
        base.Awake();
    }
    public override void Start()
    {
        base.Start();
        foreach(BaseCharacter character in CharacterManager.player_characters)
        {
            // Each player character is cast to Character_ShootingType, and only held items that
            // are Weapons are kept. The list is built once in Start, so a weapon equipped later is
            // not included.
            Character_ShootingType shooting_type_character = character as Character_ShootingType;
            Weapon weapon = shooting_type_character.handheld_item_script as Weapon;
            if(weapon != null)
            {
                active_weapons.Add(weapon);
            }
        }
    }
    public override void Update()
    {
        base.Update();
        foreach (GameObject projectile in getPlayerProjectiles())
        {
            projectile.GetComponent<Projectile>().is_homing = true;
        }
    }
    public override void FixedUpdate()
    {
        base.FixedUpdate();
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
    private List<GameObject> getPlayerProjectiles()
    {
        // A new list is built on each call, so the flag is set again every frame. This also covers
        // projectiles spawned since the previous frame.
        List<GameObject> temp_list = new List<GameObject>();
                
        for(int x = 0; x < active_weapons.Count; x++)
        {
            temp_list.AddRange(active_weapons[x].active_projectiles);
        }
        return temp_list;
    }
}
