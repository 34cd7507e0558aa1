/*
 * Breaks the crane's magnet chain when a projectile hits this link. It disables the link's hinge,
 * marks the magnet detached so JunkyardScene stops pulling, greys the magnet sprite and stops its
 * audio, and gives an achievement for a player's shot.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class JunkyardSceneMagnetChain : MonoBehaviour
{
    [SerializeField] private JunkyardScene junkyard_scene_script;

    private void OnCollisionEnter2D(Collision2D collision_2d)
    {
        if (collision_2d.gameObject.tag == "Projectile")
        {
            if (collision_2d.gameObject.GetComponent<Projectile>().weapon && collision_2d.gameObject.GetComponent<Projectile>().weapon.character_script != null && collision_2d.gameObject.GetComponent<Projectile>().weapon.character_script.is_player)
            {
                AchievementInventory.acquireAchievement("Survival Junkyard Shot The Magnet Chain");
            }
            // Any projectile breaks the link, whoever fired it; the owner check only gates the
            // achievement.
            GetComponent<HingeJoint2D>().enabled = false;
            junkyard_scene_script.is_magnet_detached = true;
            // RGB 150, 153, 153 out of 255 gives a grey tint that marks the magnet as dead.
            FindObjectOfType<JunkyardSceneMagnetActivator>().GetComponent<SpriteRenderer>().color = new Color(150/255f, 153f/255f, 153f/255f);
            FindObjectOfType<JunkyardSceneMagnetActivator>().GetComponent<AudioSource>().Stop();
        }
    }
}
