/*
 * Plays its sound on any collision once the static Breakable.broken flag is set.
 */
using UnityEngine;

public class BreakableHitSound : MonoBehaviour {
	public AudioSource sound;
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(Breakable.broken)
		{
			sound.Play();
		}
	}
}
