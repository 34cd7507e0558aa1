/*
 * Drives the intro sequence. An Animation clip plays on Awake and calls the AnimEvent methods at
 * set points to play pistol and ricochet sounds, spawn sparks, start a pitch sweep and finally end
 * the intro through intro_scene_script. Each ricochet resets the logo spin speed and adds to a
 * count, and that count picks which logo Update spins: the first ricochet spins one logo and the
 * second spins the other. Once flagged, the pitch sweep runs in Update, lowering the shared sound
 * pitch to -1 and then raising it back to 1.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class IntroUI : MonoBehaviour
{
	[HideInInspector]
	public IntroScene intro_scene_script;

	protected ObscuredBool has_intro_started;

	[SerializeField]
	protected GameObject sparks_particles;
	[SerializeField]
	protected Transform greenlight_games_logo;
	[SerializeField]
	protected Transform altario_games_logo;
	[SerializeField]
	protected ObscuredFloat rotation_speed;

	[SerializeField]
	protected AudioClip pistol_reload_sound;
	[SerializeField]
	protected AudioClip pistol_shot_sound;
	[SerializeField]
	protected AudioClip ricochet_sound;

	protected ObscuredBool is_ready_to_change_pitch;
	protected ObscuredBool first_pitch_change_is_complete;
	protected ObscuredBool second_pitch_change_is_complete;
	protected ObscuredInt number_of_times_ricochet_sound_has_played;

	protected ObscuredFloat current_rotation_adjustment;

	void Awake()
	{
		startAnimation();

		current_rotation_adjustment = rotation_speed;
	}

	void Update()
	{
		if (is_ready_to_change_pitch && !second_pitch_change_is_complete)
		{
			changePistolShotSoundPitch();
		}

		handleLogoRotation();
	}

	public void startAnimation()
	{
		GetComponent<Animation>().Play();
	}

	public void stopAnimation()
	{
		GetComponent<Animation>().Stop();
	}

	protected void checkToStartAnimation()
	{
		if (!has_intro_started)
		{
			has_intro_started = true;
			startAnimation();
		}
	}

	protected void handleLogoRotation()
	{
		// The spin speed decays by rotation_speed per second, so it reaches zero one second after
		// each reset and then turns negative, reversing the spin; e.g. with rotation_speed 90 the
		// logo turns about 45 degrees in that first second.
		current_rotation_adjustment -= Time.deltaTime * rotation_speed;
		if (number_of_times_ricochet_sound_has_played == 1)
		{
			Quaternion new_rotation_quaternion = greenlight_games_logo.rotation;
			new_rotation_quaternion.eulerAngles = new Vector3(0, new_rotation_quaternion.eulerAngles.y + Time.deltaTime * current_rotation_adjustment, 0);
			greenlight_games_logo.rotation = new_rotation_quaternion;
		}

		else if (number_of_times_ricochet_sound_has_played == 2)
		{
			Quaternion new_rotation_quaternion = altario_games_logo.rotation;
			new_rotation_quaternion.eulerAngles = new Vector3(0, new_rotation_quaternion.eulerAngles.y + Time.deltaTime * current_rotation_adjustment, 0);
			altario_games_logo.rotation = new_rotation_quaternion;
		}
	}

	protected void changePistolShotSoundPitch()
	{
		ObscuredFloat sound_pitch = AudioManager.instance.getPitch(AudioManager.SoundType.Sound);

		// The first phase lowers the pitch until it reaches -1; after that the else branch raises
		// it and marks the first phase done, and once the pitch is at 1 or above the sweep stops
		// for good.
		if (!first_pitch_change_is_complete && sound_pitch > -1)
		{
			AudioManager.instance.decreasePitch(Time.deltaTime, AudioManager.SoundType.Sound);
		}

		else if (sound_pitch < 1)
		{
			first_pitch_change_is_complete = true;
			AudioManager.instance.increasePitch(Time.deltaTime, AudioManager.SoundType.Sound);
		}

		if (first_pitch_change_is_complete && sound_pitch >= 1)
		{
			second_pitch_change_is_complete = true;
		}
	}

	//Animation Events
	public void playPistolReloadSound_AnimEvent()
	{
		AudioManager.instance.playSound(gameObject, pistol_reload_sound, true);
	}

	public void playPistolShotSound_AnimEvent()
	{
		AudioManager.instance.playSound(gameObject, pistol_shot_sound, true);
	}

	public void playRicochetSound_AnimEvent()
	{
		AudioManager.instance.playSound(gameObject, ricochet_sound, true);
		GameObject.Instantiate(sparks_particles, new Vector3(Random.Range(-3f, 3f), Random.Range(-3f, 3f)), Quaternion.identity);

		current_rotation_adjustment = rotation_speed;
		number_of_times_ricochet_sound_has_played++;
	}

	public void lowerPistolShotPitch_AnimEvent()
	{
		is_ready_to_change_pitch = true;
	}

	public void loadStartScreenScene_AnimEvent()
	{
		intro_scene_script.endIntro();
	}
}
