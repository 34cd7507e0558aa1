/*
 * Builds a hidden shotgun copy once the owner has a handheld item in survival mode, and fires it
 * later when pullString is called. Update makes the copy only once, guarded by
 * got_character_weapon. The copy is placed at the owner's item, flipped when it lies right of the
 * camera, and marked so it can act with no owner. It starts inactive with all its colliders off.
 * pullString needs that copy to exist already; it shows the shotgun, turns its colliders on, fires
 * it and starts a TimeManager time-scale change.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SergeiSpecial : CharacterSpecial
{
    [SerializeField]
    GameObject rope_controller_prefab;
    GameObject rope_controller;

    [SerializeField]
    GameObject shotgun_prefab;
    GameObject thrown_shotgun;

    ObscuredFloat throw_timer_reset = 0.26f;
    ObscuredFloat throw_timer;

    ObscuredBool shotgun_was_thrown;
    ObscuredBool got_character_weapon;

    public override void Update()
    {
        base.Update();

        // Outside survival mode, or before the owner has an item, this stays false and the check
        // repeats every frame.
        if(!got_character_weapon)
        {
            // in survival mode, once there is a handheld item, we prepare a shotgun to throw
            if (GameManager.game_mode != null && GameManager.game_mode.GAME_MODE_TYPE == GameMode.GameModeType.Survival &&
                GetComponent<Character_ShootingType>() && GetComponent<Character_ShootingType>().handheld_item)
            {
                thrown_shotgun = GameObject.Instantiate(shotgun_prefab);
                thrown_shotgun.transform.position = GetComponent<Character_ShootingType>().handheld_item.transform.position;

                // flip my shotgun
                if (thrown_shotgun.transform.position.x > Camera.main.transform.position.x)
                {
                    thrown_shotgun.transform.localScale = new Vector3(thrown_shotgun.transform.localScale.x * -1,
                        thrown_shotgun.transform.localScale.y, thrown_shotgun.transform.localScale.z);
                }

                // can be thrown without owner
                thrown_shotgun.GetComponent<HandheldItem>().doesnt_require_character = true;
                thrown_shotgun.SetActive(false);

                // Passing true includes inactive children, which matters because the shotgun was
                // deactivated just before.
                Collider2D[] col2ds = thrown_shotgun.GetComponentsInChildren<Collider2D>(true);

                foreach (Collider2D col2d in col2ds)
                {
                    col2d.enabled = false;
                }

                got_character_weapon = true;
            }

        }
    }

    public void throwShotgun()
    {

    }

    public void pullString()
    {
        thrown_shotgun.SetActive(true);
        Collider2D[] col2ds = thrown_shotgun.GetComponentsInChildren<Collider2D>(true);

        foreach (Collider2D col2d in col2ds)
        {
            col2d.enabled = true;
        }

        // Colliders are enabled before firing so the active weapon has working physics when it
        // fires.
        thrown_shotgun.GetComponent<Weapon>().fire();

        TimeManager.instance.ChangeTimeScale(0.05f, 2.0f, 1000.0f, 100.0f,
            "Sergei's special slow motion event");


        shotgun_was_thrown = false;
    }
}
