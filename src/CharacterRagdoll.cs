using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Base for ragdoll behaviour; needs a New_BaseCharacter on the same object, fetched in Start,
/// since Update and FixedUpdate dereference it.
/// </summary>
public abstract class CharacterRagdoll : MonoBehaviour
{

    //References to that character's script
    protected New_BaseCharacter character_script;

    /// <summary>
    /// Checked per bone every frame, so at 60 fps each sleeping bone twitches about four times a
    /// second.
    /// </summary>
    protected const float CHANCE_OF_BONE_CONVULSION = 1.0f / 16;
    protected const float CHANCE_OF_DROP_HANDHELD_ITEM = 0.5f;

    //Convulsions settings
    protected ObscuredFloat convulsions_max_angle = 40.0f;
    protected ObscuredFloat convulsions_force = 160.0f;

	// Use this for initialization
	void Start ()
    {
        character_script = GetComponent<New_BaseCharacter>();
	}
	
	// Update is called once per frame
	void Update ()
    {

        //Make the body of the dead corspe twitch a bit
        if (character_script.is_dead && !character_script.is_ragdoll_dancing)
        {
            foreach (Rigidbody2D bone in character_script.bones)
            {
                // Only sleeping bones twitch, so a body still tumbling is left alone; hair is
                // skipped.
                if (Random.Range(0.0f, 1.0f) <= CHANCE_OF_BONE_CONVULSION && bone.IsSleeping() && bone.gameObject.layer != LayerMask.NameToLayer("Hair"))
                {
                    bone.AddForce(new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized * convulsions_force);
                    bone.AddTorque(Random.Range(-convulsions_max_angle, convulsions_max_angle));
                }
            }
        }

        // Counts down every frame, even when not dancing, so the first pull after a pause fires at
        // once.
        dance_drag_timer -= Time.deltaTime;
    }
 
    void FixedUpdate()
    {
        //Handle drag dancing and manage ragdoll when dead

        //Make the body of the dead being dance (ragdoll physics reaction to spinning it)
        if(character_script.is_ragdoll && character_script.is_ragdoll_dancing){
            // With no argument this always pulls the head.
            doRagdollDancing();
        }

        // Runs each physics step until is_ragdoll is set, so enableRagdoll must set it or it
        // repeats.
        if(character_script.is_dead && !character_script.is_ragdoll)
            enableRagdoll();
    }

    public void startRagdollDancing()
    {
        character_script.is_ragdoll_dancing = true;
        // Ankle mass is set to 1 before dragging begins so the legs swing with the pull.
        character_script.limbs[New_BaseCharacter.LimbType.BackAnkle].GetComponent<Rigidbody2D>().mass = 1;
        character_script.limbs[New_BaseCharacter.LimbType.FrontAnkle].GetComponent<Rigidbody2D>().mass = 1;
        enableRagdoll();
    }

    protected const float DANCE_DRAG_TIMER_RESET = 0.153f;
    protected ObscuredFloat dance_drag_timer;
    protected const int BONE_PULLING_VELOCITY_MODIFIER = 100;

    protected void doRagdollDancing(New_BaseCharacter.LimbType limb = New_BaseCharacter.LimbType.Head)
    {

        //Pull the limb in a random upward direction.
        Vector2 random_direction = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(0.0f, 1.0f));

        Rigidbody2D body = character_script.limbs[limb].GetComponent<Rigidbody2D>();

        //This will not prevent it from doing it, but it lets right click spamfest to be less fast.
        if (dance_drag_timer <= 0)
        {
            // Velocity is replaced, not added: 100 * 0.02 s gives a speed of 2 at the default
            // step.
            body.velocity = random_direction.normalized * BONE_PULLING_VELOCITY_MODIFIER * Time.fixedDeltaTime;

            // At most one pull every 0.153 s however often dancing is triggered.
            dance_drag_timer = DANCE_DRAG_TIMER_RESET;
        }
    }

    protected virtual void enableRagdoll()
    {
        if (character_script == null)
            return;
        else
            character_script.enableRagdoll();
    }
}
