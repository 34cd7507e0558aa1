/*
 * Destroys its GameObject once the attached AudioSource has played and then stopped; a source that
 * never starts keeps the object alive.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DestroySound : MonoBehaviour
{
    protected ObscuredBool has_started;

    void Update()
    {
        if (GetComponent<AudioSource>().isPlaying)
        {
            has_started = true;
        }
        else if (has_started && !GetComponent<AudioSource>().isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
