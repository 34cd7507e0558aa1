using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Peculiar Performance. 
/// </summary>

public class CharacterSpecial : MonoBehaviour
{
	/// <summary>
	/// Reads is_dead, is_player and pelvis; Start fetches it, so every override of Start must call
	/// base.Start() first.
	/// </summary>
	BaseCharacter character;

	public ObscuredBool is_one_use_per_round;
	ObscuredInt times_used_special;

    // Used to determine if this is a "time based" special, where the energy is only drained when the special is used.
    // Example of a time based special. Chuck's Rocket Special and Gondalf's Bottle Special.
    public ObscuredBool is_special_time_based;

    [SerializeField]
    protected ObscuredFloat energy_cost;

    [HideInInspector]
    public bool is_using_special;

    // If the player tried to use a special even if there wasn't enough energy to use the special, or even if the bool, is_one_use_per_round was true.
    ObscuredBool tried_to_use_special_too_early;

    AudioClip failed_to_start_special_sound;

	Transform pelvis;
	Animation the_animation;
    ObscuredString character_special_animation_name;
    ObscuredString character_start_pose_animation_name = "StartPose";
    ObscuredFloat animation_fade_time = 0;

	Image special_energy_bar_fill;
	Color initial_special_energy_bar_color;
	ObscuredBool is_new_color_set;

	/// <summary>
	/// Outside Survival mode, or with no active enemy, the component removes itself at once, so no
	/// other member of it runs there.
	/// </summary>
	public virtual void Start()
	{
		if (GameManager.new_game_mode.game_mode_type != NewGameMode.GameModeType.Survival || (GameManager.new_game_mode as NewSurvivalGameMode).current_active_enemy_script == null)
		{
			DestroyImmediate(this);
			return;
		}

		character = GetComponent<BaseCharacter>();

		failed_to_start_special_sound = Resources.Load<AudioClip>("Sound_Character_Tried_Too_Hard");

		pelvis = GetComponent<BaseCharacter>().pelvis.transform;

		if (GetComponent<BaseCharacter>().pelvis.GetComponent<Animation>())
		{
            the_animation = GetComponent<BaseCharacter>().pelvis.GetComponent<Animation>();
			if (the_animation.clip)
				the_animation.clip.legacy = true;

            // The special clip is named after the object with "(Clone)" replaced by "Special", so
            // a character spawned without the suffix keeps its plain name and its special clip is
            // not found.
            character_special_animation_name = transform.name.Replace("(Clone)", "Special");
		}

		initial_special_energy_bar_color = Color.gray;
	}

	public virtual void Update()
	{
		if (is_using_special && is_special_time_based)
		{
            // Time based specials drain energy_cost per second, so a cost of 20 with a 0.05 s
            // frame removes 1 energy.
            Account.removeSpecialEnergy(energy_cost * Time.deltaTime);

			// The special also stops once the pelvis collider leaves the main camera's view.
			if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), pelvis.GetComponent<Collider2D>().bounds) == false)
				stopSpecial();
		}

		if (is_using_special && is_special_time_based && enough_energy_to_use_special() == false)
			stopSpecial();
		
		// Death always ends a running special; stopSpecial does nothing when no special is
		// running.
		if (character.is_dead == true)
			stopSpecial();
		
		if (special_energy_bar_fill != null)
		{
            // While a special is affordable the bar pulses between gray and white once every two
            // seconds; otherwise it fades back to gray over one second.
            if (enough_energy_to_use_special() == true)
					special_energy_bar_fill.color = Color.Lerp(initial_special_energy_bar_color, Color.white, Mathf.PingPong(Time.time, 1));
			
			else
			{
				special_energy_bar_fill.CrossFadeColor(initial_special_energy_bar_color, 1, true, true, true);
			}
		}
	}

	bool enough_energy_to_use_special()
	{
		// A time based special only needs one frame's worth of energy to start or continue, while
		// any other special needs its full cost up front.
		if ((is_special_time_based == false && Account.current_special_energy >= energy_cost) || (is_special_time_based == true && Account.current_special_energy >= energy_cost * Time.deltaTime))
			return true;
		
		else
			return false;
	}

	public virtual void startSpecial()
	{
		if (is_using_special == false)
		{
			// Once set, this flag is never cleared here, so a single failed try while the AI is
			// not aiming blocks every later use of the special.
			if (FindObjectOfType<AI_SurvivalGameMode>() && FindObjectOfType<AI_SurvivalGameMode>().handheld_item_script.is_aiming == false)
				tried_to_use_special_too_early = true;
			
			if (tried_to_use_special_too_early == true)
			{
				AudioManager.instance.playSound(gameObject, failed_to_start_special_sound, true, true);
				return;
			}

            // If there's not enough energy to use the special, then prevent the character from using the special.
            else if (enough_energy_to_use_special() == false || (is_one_use_per_round == true && times_used_special >= 1))
			{
				AudioManager.instance.playSound(gameObject, failed_to_start_special_sound, true, true);
				return;
			}

            // Time based specials pay nothing here because Update drains them each frame instead.
            if (is_special_time_based == false)
				Account.removeSpecialEnergy(energy_cost);

            // Counts every successful start, including time based ones, so is_one_use_per_round
            // blocks a second use whatever kind the special is.
            times_used_special++;

			playAnimation();
	
			AchievementInventory.playerUsedSpecial(PlayerDatabaseUtils.cleanString(gameObject.name, true, true));
			
			is_using_special = true;
		}
	}

	public virtual void stopSpecial()
	{
		if (is_using_special == true)
		{
			stopAnimation();
			is_using_special = false;
		}
	}

    public void playAnimation(bool hide_weapon=true)
	{
		if (the_animation && the_animation.IsPlaying(character_special_animation_name) == false)
		{
			if (hide_weapon == true)
			{
				GetComponent<Character_ShootingType>().handheld_item_script.hideHandheldItem();
				GetComponent<Character_ShootingType>().handheld_item_script.turnOffIKs();
				
				GetComponent<Character_ShootingType>().handheld_item_script.enabled = false;
			}

			// The player may have moved slightly while swinging their arms to get in position,
			// effectively changing where their current position is... which will affect the "rest pose" animation.
			// Thus we must get the position and rotation values before the "rest pose" animation starts,
			// so that the final position (after the "rest pose" animation transition) will match the starting position
			// of this script's animation. This will allow for a seamless transition.

            AnimationClip new_clip = new AnimationClip();
            new_clip.legacy = true;

			// Builds a 0.01 s clip holding each bone's current local x, y and z rotation, so that
			// cross fading back to it on stop returns the rig to where the special began.
			foreach (Transform child in pelvis.GetComponentsInChildren<Transform>())
			{
                Keyframe[] x_keys = new Keyframe[2];
                x_keys[0] = new Keyframe(0, child.localPosition.x);
                x_keys[1] = new Keyframe(0.01f, child.localPosition.x);

				AnimationCurve x_curve = new AnimationCurve(x_keys);

                Keyframe[] y_keys = new Keyframe[2];
                y_keys[0] = new Keyframe(0, child.localPosition.y);
                y_keys[1] = new Keyframe(0.01f, child.localPosition.y);

                AnimationCurve y_curve = new AnimationCurve(y_keys);

                Keyframe[] rotation_keys = new Keyframe[2];
                rotation_keys[0] = new Keyframe(0, child.localEulerAngles.z);
                rotation_keys[1] = new Keyframe(0.01f, child.localEulerAngles.z);

                AnimationCurve rotation_curve = new AnimationCurve(rotation_keys);

				if (child != pelvis)
				{
					// Curve paths must be relative to the pelvis, so anything before "<root
					// name>/Pelvis/" is cut off; a bone outside that path gets no curves.
					string[] path = getGameObjectPath(child).Split(new string[]{ transform.name + "/Pelvis/" }, System.StringSplitOptions.None); 

					if (path.Length > 1)
					{
                        new_clip.SetCurve(path[1], typeof(Transform), "localPosition.x", x_curve);
                        new_clip.SetCurve(path[1], typeof(Transform), "localPosition.y", y_curve);
                        new_clip.SetCurve(path[1], typeof(Transform), "localEulerAngles.z", rotation_curve);
					}
				}

				else
				{
					// If child is the pelvis.
                    new_clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", x_curve);
                    new_clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", y_curve);
                    new_clip.SetCurve(string.Empty, typeof(Transform), "localEulerAngles.z", rotation_curve);
				}
			}

			// The start pose clip is added again on every play under the same name, so it is
			// rebuilt from the current pose each time.
			the_animation.AddClip(new_clip, character_start_pose_animation_name);

            the_animation.GetClip(character_start_pose_animation_name).legacy = true;

            the_animation.CrossFade(character_special_animation_name, animation_fade_time);
		}
	}

	public virtual void stopAnimation()
	{
		if (the_animation)
		{
            the_animation.CrossFade(character_start_pose_animation_name, animation_fade_time);
		
			GetComponent<Character_ShootingType>().handheld_item_script.enabled = true;
			GetComponent<Character_ShootingType>().handheld_item_script.showHandheldItem();
			GetComponent<Character_ShootingType>().handheld_item_script.turnOnIKs();
		}
	}

	string getGameObjectPath(Transform the_transform)
	{
		string path = the_transform.name;
		
		while (the_transform.parent != null)
		{
			the_transform = the_transform.parent;
			
			// Builds the full hierarchy path up to the scene root, for example
			// "Root/Pelvis/Spine".
			path = the_transform.name + "/" + path;
		}
		
		return path;
	}
}
