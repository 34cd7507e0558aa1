/*
 * Unlocks achievement 39 when a P_Bullet-tagged collider enters while the linked enemy is alive,
 * only in the Survival scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class NuttcrackAchiev : MonoBehaviour
{
    public Enemy enemy;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "P_Bullet" && enemy.Dead == false)
        {
            if (SceneManager.GetActiveScene().name == "Survival")
            {
                GameData.UnlockAchievement(39);
            }
        }
    }
}
