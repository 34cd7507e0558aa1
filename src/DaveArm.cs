/*
 * When this limb collides with a part tagged Character or on the Character layer, it kills the
 * BaseCharacter on that part's root and reports death by limb.
 */
using UnityEngine;

public class DaveArm : MonoBehaviour 
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Character" || collision.gameObject.layer == LayerMask.NameToLayer("Character"))
        {
            if (collision.gameObject.transform.root.GetComponent<BaseCharacter>())
                collision.gameObject.transform.root.GetComponent<BaseCharacter>().die(BaseCharacter.CauseOfDeath.KilledByLimb);
        }
    }
}
