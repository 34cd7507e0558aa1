/*
 * Handles things hitting the magnet. While the magnet is attached, a projectile hit switches it on
 * once, plays its sound, whitens its sprite, and gives an achievement when a player's weapon fired
 * the shot. After the chain breaks, the falling magnet strips fashion and handheld items it
 * touches and kills survival-mode player or AI characters it lands on.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class JunkyardSceneMagnetActivator : MonoBehaviour
{
    [SerializeField] private JunkyardScene junkyard_scene_script;

    private void OnCollisionEnter2D(Collision2D collision_2d)
    {
        // The branches are tested in order and only the first match runs. The detached flag
        // decides between stripping items or killing, and switching the magnet on.
        if (junkyard_scene_script.is_magnet_detached && collision_2d.gameObject.layer == LayerMask.NameToLayer("FashionItem") && collision_2d.gameObject.GetComponent<FashionItem>())
        {
            // The fashion item's root object is expected to hold the BaseCharacter that loses the
            // item.
            collision_2d.transform.root.GetComponent<BaseCharacter>().loseFashionItem();
        }
        else if (junkyard_scene_script.is_magnet_detached && collision_2d.gameObject.layer == LayerMask.NameToLayer("HandheldItem") && collision_2d.gameObject.GetComponent<HandheldItem>())
        {
            collision_2d.gameObject.GetComponent<HandheldItem>().character_script.loseHandheldItem();
        }
        else if (!junkyard_scene_script.is_magnet_detached && collision_2d.gameObject.tag == "Projectile")
        {
            // The weapon and its character are checked in turn, so projectiles with no owner skip
            // the achievement.
            if (collision_2d.gameObject.GetComponent<Projectile>().weapon && collision_2d.gameObject.GetComponent<Projectile>().weapon.character_script != null && collision_2d.gameObject.GetComponent<Projectile>().weapon.character_script.is_player)
            {
                AchievementInventory.acquireAchievement("Survival Junkyard Shot The Magnet");
            }
            // Later hits on a magnet that is already on change nothing here, although the
            // achievement check above still runs.
            if (!junkyard_scene_script.is_magnet_detached && !junkyard_scene_script.is_magnet_on)
            {
                GetComponent<AudioSource>().Play();
                GetComponent<SpriteRenderer>().color = Color.white;
                junkyard_scene_script.is_magnet_on = true;
            }
        }
        else if (junkyard_scene_script.is_magnet_detached && collision_2d.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            // Only the two survival character types are killed; a root with neither component is
            // left alone.
            if (collision_2d.transform.root.GetComponent<Player_SurvivalGameMode>())
            {
                collision_2d.transform.root.GetComponent<Player_SurvivalGameMode>().die(BaseCharacter.CauseOfDeath.KilledByEnvironment);
            }
            else if (collision_2d.transform.root.GetComponent<AI_SurvivalGameMode>())
            {
                collision_2d.transform.root.GetComponent<AI_SurvivalGameMode>().die(BaseCharacter.CauseOfDeath.KilledByEnvironment);
            }
        }
    }
}
