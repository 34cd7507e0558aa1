using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking;
using TLAgentCharacter = BaseCharacter.CharacterInfo;

public class New_Breakable : MonoBehaviour
{
    protected const float HEALTH_STATE_DESTRUCTION_TIME = 1f; // time after breaking a state before beaking the next state
    public delegate void CallbackAfterBroken(); // callback for when all health states are destroyed
    public ObscuredBool is_big; // big breakables are considered a whole room: the windows and chandeliers

    public GameObject[] health_state_objects; // store the health state objects which are children of this object
    protected ObscuredInt health_state_count;
    protected ObscuredInt health_state_index;
    [SerializeField] protected ObscuredFloat knockback = 500f;

    [HideInInspector] public ObscuredString breakable_name;
    [HideInInspector] public CallbackAfterBroken callback;

    public ObscuredBool may_kill_character; // breakable that is killing character will drop tokens
    public ObscuredBool may_be_broken_by_character; // breakable that can't be broken via character contact

    public ObscuredBool should_not_spawn_tokens_because_was_hit_by_player_ragdoll;
    public ObscuredBool should_break_on_any_collision; // some breakables are physical
    public ObscuredBool ignore_collision_with_player;
    public ObscuredBool ignore_collision_with_ai;
    [HideInInspector] public ObscuredBool has_hit_ground = false;
    public ObscuredBool is_breaking;

    [HideInInspector] public TLAgentCharacter launcher_character_info;
    [SerializeField] protected ObscuredFloat sturdiness_factor = 4f;
    public BreakableBrokenDelegate onBreakableBroken;
    public delegate void BreakableBrokenDelegate(GameObject breakable);

    public virtual void Awake() {
        // Until setCharacterInfo is called, damage is credited to a default "God" character.
        launcher_character_info = new BaseCharacter.CharacterInfo("God", null, GameManager.instance.gameObject);
    }

    public virtual void Start()
    {
        breakable_name = PlayerDatabaseUtils.cleanString(this.gameObject.name);
        // Every direct child counts as a health state in sibling order; a child without
        // New_BreakableHealthState gives null and fails in the loop below.
        List<New_BreakableHealthState> new_breakable_health_states = transform.Cast<Transform>()
            .Select(child => child.GetComponent<New_BreakableHealthState>()).ToList();

        health_state_objects = new GameObject[new_breakable_health_states.Count];
        health_state_count = health_state_objects.Length;

        for (int i = 0; i < health_state_objects.Length; i++)
        {
            health_state_objects[i] = new_breakable_health_states[i].gameObject;
        }

        enableHealthState(0);

        // Later states are hidden and parented under the first state so they travel with the
        // active one.
        for (int i = 1; i < health_state_objects.Length; i++)
        {
            disableHealthState(i);
        }
    }

    public virtual void Update()
    {
        
    }

    public ObscuredVector2 getCurrentBreakableStatePosition()
    {
        return new Vector2(health_state_objects[health_state_index].transform.position.x, health_state_objects[health_state_index].transform.position.y);
    }

    //
    // Tell our breakable state to take damage. If it dies, turn it off and turn on the next breakable state
    //
    public virtual void takeDamage(ObscuredInt amount_of_damage, GameObject damaging_object)
    {
        if (health_state_index >= health_state_objects.Length)
        {
            return;
        }

        try
        {
            // This only probes the index; an out of range index throws and is caught below.
            if(health_state_objects[health_state_index])
            {

            }
        }
        catch
        {
            Debug.LogWarning("Somehow " + transform.name + " breakable is trying to break unexisting health states during this frame. The index trying to be accessed is " + health_state_index);
            // An out of range index is clamped to the last state so the rest of the method can
            // still run.
            health_state_index = health_state_objects.Length - 1; 
        }

        // Grab the breakablestate script, damage it, and determine if breakable should die
        New_BreakableHealthState breakable_health_state_script = health_state_objects[health_state_index].GetComponent<New_BreakableHealthState>();
        breakable_health_state_script.takeDamage(amount_of_damage); // also flash sprite in breakable health state

        // A state counts as broken at health 0 or below.
        if (breakable_health_state_script.health < 1)
        {
            // destroy this health state
            breakHealthState(health_state_index);
            // enable the next health
            health_state_index++;
            if (health_state_index < health_state_objects.Length)
            {
                enableHealthState(health_state_index);
            }
            else
            {
                // After the last state breaks the index stays one past the end, so any later hit
                // is ignored by the check at the top.
                breakObject(damaging_object);
            }

        }
    }

    // turn on a new health_state
    protected void enableHealthState(ObscuredInt state_index)
    {
        health_state_objects[state_index].SetActive(true);
        // Moving the state back under this object brings it out of the previous state's hierarchy
        // before that one is turned off.
        health_state_objects[state_index].transform.SetParent(transform);
    }

    // Breakables are connected via the Unity heirarchy-parenting system. this is to ensure health states are ordered correctly
    // Disable breakable will set the parent to the current healthstate.
    protected void disableHealthState(ObscuredInt state_index)
    {
        health_state_objects[state_index].SetActive(false);
        // The hidden state is parented to the current state so it follows that state until it is
        // enabled.
        health_state_objects[state_index].transform.SetParent(health_state_objects[health_state_index].transform);
    }

    // spawns gibs and then destroys itself
    protected void breakHealthState(ObscuredInt state_index)
    {
        // Breaks the state given by state_index.
        health_state_objects[state_index].GetComponent<New_BreakableHealthState>().becomeBroken();

        // move the next health state to the place of the broken one
        if (state_index + 1 < health_state_objects.Length)
        {
            // The next state takes over the broken state's position and rotation so the swap looks
            // seamless.
            health_state_objects[state_index + 1].transform.position = health_state_objects[state_index].transform.position;
            health_state_objects[state_index + 1].transform.rotation = health_state_objects[state_index].transform.rotation;
        }
        disableHealthState(state_index);
    }

    // This destroyes the breakable when all of the breakable's health states are dead
    protected IEnumerator breakAllRemainingHealthStates(GameObject damaging_object) // start at then of health state
    {
        is_breaking = true;
        for (int i = health_state_index; i < health_state_objects.Length; i++)
        {
            breakHealthState(i);

            // breakables will be destroyed 1 second apart
            yield return new WaitForSeconds(HEALTH_STATE_DESTRUCTION_TIME);
        }
        breakObject(damaging_object);
    }

    public void killCurrentHealthState()
    {
        // Damage equal to the remaining health brings the current state to zero and breaks it.
        takeDamage(health_state_objects[health_state_index].GetComponent<New_BreakableHealthState>().health, null);
    }

    public void OnCollisionEnter2D(Collision2D collision_2d)
    {
        // No damage is taken while all states are being broken in sequence.
        if (is_breaking) return;
         
        if (collision_2d.gameObject && collision_2d.gameObject.GetComponent<Rigidbody2D>())
        {
            if (collision_2d.gameObject.GetComponent<VelocityTracker>() || collision_2d.gameObject.GetComponentInParent<VelocityTracker>())
            {
                DamageInfo damage_info = collision_2d.gameObject.GetComponentInParent<DamageInfo>();
                Vector2 velocity = new Vector2(0, 0);

                if (collision_2d.gameObject.GetComponent<VelocityTracker>() != null)
                {
                    velocity = collision_2d.gameObject.GetComponent<VelocityTracker>().last_frame_velocity.normalized;
                }
                else
                {
                    velocity = collision_2d.gameObject.GetComponentInParent<VelocityTracker>().last_frame_velocity.normalized;
                }

                if(damage_info != null)
                {
                    // Only objects with a VelocityTracker and a DamageInfo above them deal damage;
                    // the computed velocity is not used.
                    takeDamage(damage_info.damage, collision_2d.gameObject);
                }
            }
        }
    }

    public void setCharacterInfo(TLAgentCharacter the_character_info) {
        launcher_character_info = the_character_info;
    }

    protected void breakObject (GameObject damaging_object) {
        if (onBreakableBroken != null) {
            // Listeners are told before the sound and callback run.
            onBreakableBroken(this.gameObject);
        }
        // Needs an AudioSource and a New_BreakableHealthState among the children, inactive ones
        // included.
        AudioManager.instance.playSound(this.GetComponentInChildren<AudioSource>(true).gameObject, GetComponentInChildren<New_BreakableHealthState>(true).break_sound, false, true);
        if (callback != null)
        {
            callback();
        }
    }
}
