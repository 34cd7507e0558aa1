/*
 * Makes the character vanish in a burst of shells and return after timer_reset seconds. disappear
 * plays particles and a sound, and slows time. It spawns an active copy of shells_root as gibs
 * that fly apart, disables this character's colliders outside the Waste layer, hides its skinned
 * meshes and marks the special active. Update counts the timer down, then resets it and calls
 * appear, which re-enables those meshes and colliders and stops the special.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GilzaSpecial : CharacterSpecial
{
	[SerializeField]
	GameObject shells_root;

	[SerializeField]
	ObscuredFloat timer_reset;
	ObscuredFloat timer;
	ObscuredBool timer_started;

	List<Rigidbody2D> shells = new List<Rigidbody2D>();
	List<Collider2D> colliders = new List<Collider2D>();
	List<SkinnedMeshRenderer> sprites = new List<SkinnedMeshRenderer>();

	[SerializeField]
	ParticleSystem particles;

    [SerializeField]
    AudioClip special_sound;

    public override void Start()
	{
		base.Start();

		timer = timer_reset;
	}
	
	public override void Update()
	{
		base.Update();

		if (timer_started)
		{
			if (timer > 0)
			{
				timer -= Time.deltaTime;
			}
			
			else
			{
				timer_started = false;
				timer = timer_reset;
				
				appear();
			}
		}
	}

	void disappear()
	{
		particles.Play();

        AudioManager.instance.playSound(gameObject, special_sound, false, true);

        timer_started = true;

		is_using_special = true;

		TimeManager.instance.ChangeTimeScale(0.05f, 1, 500, 50, "Gilza's special slow motion event");

		GameObject shells_instance = Instantiate(shells_root, transform) as GameObject;
		shells_instance.SetActive(true);
		
		// These list overloads refill the list on each call, so appear restores exactly the
		// components gathered by the last disappear.
		shells_instance.GetComponentsInChildren<Rigidbody2D>(true, shells);

		foreach (Rigidbody2D child in shells) // Make the shells ragdoll. Gives the explosion effect.
		{
			child.gameObject.AddComponent<Gib>();

			child.GetComponent<Collider2D>().enabled = true;

			child.AddForce(new Vector2(Random.Range(-50f, 50f), Random.Range(-50f, 50f)));
			child.AddTorque(Random.Range(-70f, 70f));
		}

		// includeInactive is false here, so colliders on inactive objects are neither collected
		// nor switched on later by appear.
		gameObject.GetComponentsInChildren<Collider2D>(false, colliders);
		
		foreach (Collider2D child in colliders)
		{
			if (child.gameObject.layer != LayerMask.NameToLayer("Waste"))
				child.enabled = false;
		}
		
		gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true, sprites);
		
		foreach (SkinnedMeshRenderer child in sprites)
		{
			child.enabled = false;
		}
	}

	public void appear()
	{
		foreach (SkinnedMeshRenderer child in sprites)
		{
			child.enabled = true;
		}

		foreach (Collider2D child in colliders)
		{
			// Skips colliders whose objects were destroyed while the character was hidden.
			if (child != null)
				child.enabled = true;
		}

		stopSpecial();
	}
}
