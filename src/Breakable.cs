/*
 * Runs a prop made of stacked health states, taken from its child objects in Start, and breaks the
 * whole prop when the last state runs out of health. takeDamage drives the progression: it damages
 * the current state, and when that state falls below 1 health it breaks it, moves
 * health_state_index on and reports the hit to the game mode. collideWithCharacter is the contact
 * path from characters and their items: it can kill or disarm once, handles junk-shooting props,
 * and turns fast impacts into one point of damage. breakObject notifies onBreakableBroken and
 * callback and plays the break sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;


#pragma warning disable 1633 // Disable unrecognized pragma warning.
#pragma warning disable 0162 // Unreachable code.
#pragma warning disable 0219


public class Breakable : MonoBehaviour
{
    /// <summary>
    /// Signature for listeners told once the whole prop breaks; the argument carries the time, the
    /// prop, the damaging object and the break position.
    /// </summary>
    public delegate void BreakableBrokenDelegate(BreakableBreak breakable_break);
    /// <summary>
    /// Signature for listeners told each time a single health state breaks, before the next state
    /// is shown.
    /// </summary>
    public delegate void BreakableHealthStateChangeDelegate(Breakable the_breakable);


    public ObscuredBool is_big;

    [SerializeField]
    protected ObscuredFloat knockback = 5000;
    public ObscuredBool is_soft = false;
    [HideInInspector]
    public ObscuredBool has_hit_ground = false;

    [SerializeField]
    protected ObscuredFloat sturdiness_factor = 4.0f;

    /// <summary>
    /// Overwritten in Start with the direct children in hierarchy order, so inspector contents here
    /// do not survive.
    /// </summary>
    public GameObject[] health_state_objects;
    protected ObscuredInt health_state_count;
    /// <summary>
    /// Index of the state currently shown and taking damage; it advances on each state break and is
    /// clamped to the last index when the prop breaks.
    /// </summary>
    protected ObscuredInt health_state_index;

    [HideInInspector]
    public ObscuredString breakable_name;
    [HideInInspector]
    public New_Breakable.CallbackAfterBroken callback;

    /// <summary>
    /// One-shot flag: collideWithCharacter clears it on the first contact, so a prop can kill or
    /// disarm at most once.
    /// </summary>
    public ObscuredBool may_kill_character;
    public ObscuredBool may_be_broken_by_character;
    public ObscuredBool should_not_spawn_tokens_because_was_hit_by_player_ragdoll;
    public ObscuredBool should_break_on_any_collision;
    public ObscuredBool ignore_collision_with_player;
    public ObscuredBool ignore_collision_with_ai;
    public ObscuredBool was_broken;
    public static ObscuredBool broken; // Set once any breakable breaks; read by BreakableHitSound.
    [HideInInspector]
    public BaseCharacter.CharacterInfo launcher_character_info;

    public BreakableBrokenDelegate onBreakableBroken;
    public BreakableHealthStateChangeDelegate onBreakableHealthStateChange;


    public virtual void Awake()
    {
        // Default killer identity for death records; setCharacterInfo replaces it with the
        // character that launched the prop.
        launcher_character_info = new BaseCharacter.CharacterInfo("God", null, GameManager.instance.gameObject);
    }


    // Start is called before the first frame update
    public virtual void Start()
    {
        // When new player characters exist, control passes to New_Breakable; the rest of Start
        // still runs, because disabling only stops later callbacks such as Update.
        if (CharacterManager.new_player_characters.Count > 0)
        {
            GetComponent<New_Breakable>().enabled = true;
            enabled = false;
        }

        breakable_name = PlayerDatabaseUtils.cleanString(this.gameObject.name);

        // Collect all states from the first to last.
        List<BreakableHealthState> all_states = new List<BreakableHealthState>();

        foreach (Transform child in transform)
        {
            // Every direct child must carry a BreakableHealthState, since a missing one leaves
            // null in the list and the gameObject lookup below throws.
            all_states.Add(child.GetComponent<BreakableHealthState>());
        }

        this.health_state_objects = new GameObject[all_states.Count];
        this.health_state_count = health_state_objects.Length;

        for (var i = 0; i < this.health_state_objects.Length; i++)
        {
            this.health_state_objects[i] = all_states[i].gameObject;
        }

        // First initialization.
        this.enableHealthState(0);

        // Disable all states except first one.
        for (var i = 1; i < this.health_state_objects.Length; i++)
        {
            // health_state_index is still 0 here, so each later state is nested under state 0's
            // object and moves with it while hidden.
            this.disableHealthState(i);
        }
    }


    // Update is called once per frame
    public virtual void Update()
    {


    }


    public ObscuredVector2 getCurrentBreakableStatePosition()
    {
        // Returns only the x and y of the current state's world position.
        return new Vector2(health_state_objects[health_state_index].transform.position.x, health_state_objects[health_state_index].transform.position.y);
    }


    // Logic when taking damage.
    public virtual void takeDamage(ObscuredInt amount_of_damage, GameObject damaging_object)
    {
        GameObject iterator;

        // Reading the current state first lets an out-of-range index end the hit here instead of
        // further down.
        try
        {
            iterator = this.health_state_objects[health_state_index];
        }
        catch
        {
            // Was to avoid the errors that might happen if the breakable would try to break more than count of existing states.
            Debug.LogWarning("Somehow " + transform.name + " breakable is trying to break unexisting health states during this frame");
            return;
        }

        // The record is sent to the game mode only when this hit breaks a state; hits that leave
        // the state's health at 1 or more send nothing.
        StatisticRecorder.BreakableDamageStat breakable_damage_stat = new StatisticRecorder.BreakableDamageStat();
        breakable_damage_stat.breakable_name = PlayerDatabaseUtils.cleanString(this.gameObject.name);
        breakable_damage_stat.damage_taken = amount_of_damage;

        var current_h_state_script = health_state_objects[health_state_index].GetComponent<BreakableHealthState>();

        current_h_state_script.takeDamage(amount_of_damage);

        // Example with three states: when state 2 falls below 1, the index becomes 3, is clamped
        // back to 2 and the whole prop breaks; for states 0 and 1 the next state is shown instead.
        if (current_h_state_script.health < 1)
        {
            // This health state will start fading out and will be ready to be destroyed.
            breakHealthState(health_state_index);

            // Next health state.
            health_state_index++;

            if (health_state_index >= this.health_state_objects.Length)
            {
                // Clamped so later reads of the current state, as in breakObject and
                // getCurrentBreakableStatePosition, stay inside the array.
                health_state_index = this.health_state_objects.Length - 1;

                // All health states processing is complete and the last placeholder health state was broken. 
                this.was_broken = broken = true;
                // Break the whole breakable.
                breakObject(damaging_object);

                breakable_damage_stat.was_breakable_broken = true;

                // Broken-prop statistics go out only when new_game_mode is null and game_mode is
                // set, while stage changes use a null check on game_mode.
                if (GameManager.new_game_mode == null && GameManager.game_mode != null)
                {
                    GameManager.game_mode.playerShotBreakable(breakable_damage_stat);
                }
            }
            else
            {
                enableHealthState(health_state_index);

                breakable_damage_stat.was_breakable_broken = false;

                if (GameManager.game_mode != null)
                {
                    GameManager.game_mode.playerShotBreakable(breakable_damage_stat);
                }
            }
        }
    }


    protected void enableHealthState(ObscuredInt state_index)
    {
        // Reparents to the prop root, so the shown state is no longer nested under another state.
        this.health_state_objects[state_index].SetActive(true);
        health_state_objects[state_index].transform.SetParent(transform);
    }


    protected void disableHealthState(ObscuredInt state_index)
    {
        this.health_state_objects[state_index].SetActive(false);
        // Nests the hidden state under the state at health_state_index, so its transform moves
        // with that object.
        health_state_objects[state_index].transform.SetParent(this.health_state_objects[health_state_index].transform);
    }


    protected void breakHealthState(ObscuredInt state_index)
    {
        // Uses health_state_index rather than state_index; takeDamage passes health_state_index,
        // so both name the same state there.
        this.health_state_objects[health_state_index].GetComponent<BreakableHealthState>().becomeBroken();

        if (onBreakableHealthStateChange != null)
        {
            onBreakableHealthStateChange(this);
        }

        // Copy next state objects position and rotation to  have a smooth transition from one state to another.
        if (health_state_index + 1 < this.health_state_objects.Length)
        {
            health_state_objects[health_state_index + 1].transform.position = health_state_objects[state_index].transform.position;
            health_state_objects[health_state_index + 1].transform.rotation = health_state_objects[state_index].transform.rotation;
        }

        // Runs after the copy, so the next state already sits where the broken one was when the
        // index advances.
        disableHealthState(state_index);
    }


    public void killCurrentHealthState()
    {
        // Passes the state's remaining health as damage with a null damaging object, so if this
        // breaks the prop, total_objects_broken_count is not increased.
        takeDamage(health_state_objects[health_state_index].GetComponent<BreakableHealthState>().health, null);
    }


    public void collideWithCharacter(GameObject player_object)
    {
        JunkShootingBreakable junk_breakable = GetComponent<JunkShootingBreakable>();

        if (may_kill_character)
        {
            // Cleared before the type checks, so even a contact that matches neither branch uses
            // up the kill.
            may_kill_character = false;

            // A character body that is not a held item dies: death time and time-to-kill are
            // logged, a BreakableDeath naming launcher_character_info as killer is sent, and the
            // body is pushed along the breakable's normalized velocity times knockback.
            if (player_object.GetComponent<HandheldItem>() == null && player_object.GetComponentInParent<BaseCharacter>())
            {
                // When Player dies - let the game mode know.
                GameManager.character_death_date_time = System.DateTime.Now;
                GameManager.calculateAndPrintToConsoleTTK(GameManager.draw_weapon_date_time, GameManager.fire_weapon_date_time, GameManager.character_death_date_time);

                BaseCharacter.BreakableDeath breakable_death_info = new BaseCharacter.BreakableDeath(this.launcher_character_info, player_object.transform.root.GetComponent<BaseCharacter>().character_info, System.DateTime.UtcNow, PlayerDatabaseUtils.cleanString(gameObject.name, true, true), "N/A");

                player_object.GetComponentInParent<Character_ShootingType>().dieByBreakable(breakable_death_info);

                if (player_object.transform.root.GetComponentInChildren<Rigidbody2D>())
                {
                    Debug.Log("found the rigidbody2d on the character");
                }
                else
                {
                    Debug.Log("did not find the rigidbody2d on the character");
                }

                if (this.GetComponentInChildren<Rigidbody2D>())
                {
                    Debug.Log("found the rigidbody2d on the breakable");
                }
                else
                {
                    Debug.Log("did not find the rigidbody2d on the breakable");
                }

                // Needs a Rigidbody2D both under the character root and under this prop; the logs
                // above report which one was found.
                player_object.transform.root.GetComponentInChildren<Rigidbody2D>().AddForce(this.GetComponentInChildren<Rigidbody2D>().velocity.normalized * knockback);
            }
            else if (player_object.GetComponent<HandheldItem>() != null && player_object.GetComponentInParent<Character_ShootingType>())
            {
                // Hitting a held item only makes its owner drop it.
                player_object.GetComponentInParent<Character_ShootingType>().loseHandheldItem();
            }
        }

        // This branch does not depend on may_kill_character, so every contact with such a prop
        // kills a character found through Player_JunkShootingGameMode.
        if (junk_breakable != null)
        {
            Player_JunkShootingGameMode player_in_combat_mode = null;

            // Searches the parents first, then the root object itself.
            if (player_object.GetComponentInParent<Player_JunkShootingGameMode>())
            {
                player_in_combat_mode = player_object.GetComponentInParent<Player_JunkShootingGameMode>();
            }
            else if (player_object.transform.root.GetComponent<Player_JunkShootingGameMode>())
            {
                player_in_combat_mode = player_object.transform.root.GetComponent<Player_JunkShootingGameMode>();
            }

            if (player_in_combat_mode != null)
            {
                BaseCharacter.BreakableDeath breakable_death_info = new BaseCharacter.BreakableDeath(this.launcher_character_info, player_object.transform.root.GetComponent<BaseCharacter>().character_info, System.DateTime.UtcNow, PlayerDatabaseUtils.cleanString(gameObject.name, true, true), "N/A");

                player_in_combat_mode.die(BaseCharacter.CauseOfDeath.KilledByDebug);
                player_in_combat_mode.dieByBreakable(breakable_death_info);
            }

            if (player_object.transform.root.GetComponent<Rigidbody2D>())
            {
                player_object.transform.root.GetComponent<Rigidbody2D>().AddForce(this.GetComponentInChildren<Rigidbody2D>().velocity.normalized * knockback);
            }

            // Reset after each character contact with a junk-shooting prop.
            junk_breakable.resetMultiplier();
        }

        // Reads the Rigidbody2D on player_object itself, so the contacting object must carry one.
        if (Mathf.Abs(player_object.GetComponent<Rigidbody2D>().velocity.x) > this.sturdiness_factor || Mathf.Abs(player_object.GetComponent<Rigidbody2D>().velocity.y) > this.sturdiness_factor)
        {
            // Keeps the index inside the array before the health lookup below.
            if (health_state_index > health_state_objects.Length - 1)
            {
                health_state_index = health_state_objects.Length - 1;
            }

            // Random.Range with ints excludes 2, so this is a 50% roll; slow motion triggers only
            // when this one point of damage would take the state to 0 or less, meaning health is
            // at most 1.
            if (UnityEngine.Random.Range(0, 2) == 0 && health_state_objects[health_state_index].GetComponent<BreakableHealthState>().health - 1 <= 0 )
            {
                TimeManager.instance.ChangeTimeScale(0.1f, 1, 50, 50, "Ragdoll broke breakable slow motion event");
            }

            takeDamage(1, player_object);
        }
    }


    public void setCharacterInfo(BaseCharacter.CharacterInfo the_character_info)
    {
        this.launcher_character_info = the_character_info;
    }


    protected void breakObject(GameObject damaging_object)
    {
        // The position comes from the current state, which is the last one once the index has been
        // clamped.
        BreakableBreak current_info = new BreakableBreak(System.DateTime.UtcNow, this, damaging_object, new Vector2(
            this.health_state_objects[this.health_state_index].transform.position.x,
            this.health_state_objects[this.health_state_index].transform.position.y));

        if (onBreakableBroken != null)
        {
            onBreakableBroken(current_info);
        }

        // Both lookups include inactive children, since broken states are hidden by now; the sound
        // plays on the first AudioSource's object using the first health state's break_sound.
        AudioManager.instance.playSound(this.GetComponentInChildren<AudioSource>(true).gameObject, this.GetComponentInChildren<BreakableHealthState>(true).break_sound, false, true);

        // Check if breakable could be broken by player or was it deactivated by something else.
        if (damaging_object != null)
        {
            Account.total_objects_broken_count++;
        }

        // Callback refers to something that this Breakable should callback after it gets broken.
        if (callback != null)
        {
            callback();
        }
    }


    protected void unlockAchievementForSpecificObjects()
    {
        // Matching ignores case by lowercasing the name, and the else-if chain awards at most one
        // achievement, for the first substring found in this order.
        string gameobject_name_lowercased = this.gameObject.name.ToLower();
        
        if (gameobject_name_lowercased.Contains("brazilsoccerball"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Brazil Soccer Ball");
        }
        else if (gameobject_name_lowercased.Contains("braziltowerviewer"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Brazil Tower Viewer");
        }
        else if (gameobject_name_lowercased.Contains("countrysidestreetbarrier"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Countryside Street Barrier");
        }
        else if (gameobject_name_lowercased.Contains("countrysideroadcone"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Countryside Road Cone");
        }
        else if (gameobject_name_lowercased.Contains("anubis"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Egypt Anubis");
        }
        else if (gameobject_name_lowercased.Contains("egyptvase"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Egypt Vase");
        }
        else if (gameobject_name_lowercased.Contains("junkyardcratemetal"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Junkyard Crate Metal");
        }
        else if (gameobject_name_lowercased.Contains("junkyardcratewood"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Junkyard Crate Wood");

        }
        else if (gameobject_name_lowercased.Contains("junkyardtoilet"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Junkyard Toilet");
        }
        else if (gameobject_name_lowercased.Contains("junkyardtv"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Junkyard TV");
        }
        else if (gameobject_name_lowercased.Contains("russiabeerbottle"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Russia Beer Bottle");
        }
        else if (gameobject_name_lowercased.Contains("russiavodkabottle"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Russia Vodka Bottle");
        }
        else if (gameobject_name_lowercased.Contains("russiamatryoshkadoll"))
        {
            AchievementInventory.acquireAchievement("Survival Broke Breakable Russia Matryoshka Doll");
        }
    }


    /// <summary>
    /// Record of one break event, built by breakObject and passed to onBreakableBroken listeners.
    /// </summary>
    public class BreakableBreak 
    {
        public System.DateTime broken_datetime;
        public Breakable breakable;
        public GameObject damaging_object;
        public ObscuredVector2 location_of_break;


        public BreakableBreak()
        {
        }


        public BreakableBreak(System.DateTime _broken_datetime, Breakable _breakable, GameObject _damaging_object, ObscuredVector2 _location_of_break)
        {
            this.broken_datetime = _broken_datetime;
            this.breakable = _breakable;
            this.damaging_object = _damaging_object;
            this.location_of_break = _location_of_break;
        }


        public override string ToString()
        {
            // A record from the empty constructor has no breakable and prints a fixed text.
            if (this.breakable == null)
            {
                return "Empty BreakableBreak.";
            }
            
            // With a null damaging_object the text reads "<name> was broken by no object at
            // <time>.".
            return (string)breakable.breakable_name + " was broken by " + (damaging_object != null ? damaging_object.name : "no") + " object at " + broken_datetime + ".";
        }
    }
}
