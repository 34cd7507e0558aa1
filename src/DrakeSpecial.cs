/*
 * Twists the opponent's limbs one joint at a time. Start collects every HingeJoint2D under the
 * opposing character. When the base special becomes active, Update ends the base special at once
 * and starts a step loop. Every step_in_seconds the loop gives the next joint random, narrow angle
 * limits, plays a random bone sound on the opponent and spawns blood drops there. It stops when
 * the joints run out.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DrakeSpecial : CharacterSpecial
{
	ObscuredFloat timer;

	List<HingeJoint2D> joints = new List<HingeJoint2D>();
	IEnumerator<HingeJoint2D> enumerator;

	ObscuredBool may_start_the_special;

	[SerializeField]
	ObscuredFloat step_in_seconds = 0.1f;

	[SerializeField]
	AudioClip[] bone_twisting_sounds;
	
	public override void Start()
	{
		base.Start();
		
		// This special is only for Survival Mode.
		if (GameManager.new_game_mode != null && GameManager.new_game_mode.game_mode_type == NewGameMode.GameModeType.Survival)
		{
			// Get the joints of the outfit that belongs to the enemy of this character.
			if (GetComponent<BaseCharacter>().is_player)
				(GameManager.new_game_mode as NewSurvivalGameMode).current_active_enemy_script.GetComponentsInChildren<HingeJoint2D>(joints);
			
			else
				(GameManager.new_game_mode as NewSurvivalGameMode).player_script.GetComponentsInChildren<HingeJoint2D>(joints);
			
			enumerator = joints.GetEnumerator();
		}
	}

	public override void Update()
	{
		base.Update();
		
		// The flag is never cleared, so this hand-off happens only on the first activation.
		// stopSpecial ends the base animation, and the twisting then runs on its own.
		if (is_using_special && may_start_the_special == false)
		{
			may_start_the_special = true;
			
			stopSpecial();
		}

		if (may_start_the_special)
		{
			timer += Time.deltaTime;
			
			// timer is reset only when another joint exists. After the last joint, MoveNext keeps
			// returning false every frame and nothing more happens.
			if (timer > step_in_seconds)
			{
				if (enumerator.MoveNext())
				{
					timer = 0;
					// Change the joint limits to create the "Twisting Limbs" Effect.
					JointAngleLimits2D limits;
					
					NewSurvivalGameMode new_survival_gamemode = (GameManager.new_game_mode as NewSurvivalGameMode);

					if (GetComponent<BaseCharacter>().is_player)
					{
						new_survival_gamemode.player_script.GetComponent<AudioSource>().pitch = Random.Range(0.7f, 1.6f);
						AudioManager.instance.playSound(new_survival_gamemode.current_active_enemy_script.gameObject,
						bone_twisting_sounds[Random.Range(0, bone_twisting_sounds.Length)], false, true);
					}
					
					else
					{
						new_survival_gamemode.current_active_enemy_script.GetComponent<AudioSource>().pitch = Random.Range(0.7f, 1.6f);
						AudioManager.instance.playSound(new_survival_gamemode.player_script.gameObject,
						bone_twisting_sounds[Random.Range(0, bone_twisting_sounds.Length)], false, true);
					}
					
					limits = new JointAngleLimits2D();
					limits.min = Random.Range(-360f, 360f);
					// max lies within 15 degrees of min on either side. For example, min 120 with
					// an offset of -10 gives limits of 120 and 110, which pins the joint near a
					// random angle.
					limits.max = limits.min + Random.Range(-15f, 15f);
					
					enumerator.Current.limits = limits;
					
					GameObject blood_drops = Instantiate(Resources.Load<GameObject>("BloodDrops"), enumerator.Current.transform) as GameObject;
					blood_drops.transform.localPosition = Vector3.zero;
				}
			}
		}
	}
}
