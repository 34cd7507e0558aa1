using UnityEngine;

public class New_Rocket : New_Projectile
{

    // An explosion that can push away other rigidbodies if need be.
    [SerializeField] protected GameObject explosion_prefab;

    public override void OnCollisionEnter2D(Collision2D other)
    {
        // The base class may ignore this hit, but the explosion still spawns on every collision,
        // including bounces and hits on the shooter.
        base.OnCollisionEnter2D(other);

        Instantiate(explosion_prefab, this.transform.position, Quaternion.identity);
    }
}
