/*
 * An abstract base for a jointed 2D character rig: it finds the limb bones by name, keeps health,
 * detects collisions and handles death, ragdolling and mirroring. Awake builds the limb and
 * sorting-layer lookups, the list of physics bones and the stored hand and IK pose, and it needs
 * the expected child names to exist. Start adds a CollisionDetection to each qualifying child
 * collider so collisions are routed into the handle* methods, and it mirrors characters that start
 * right of the camera. Health changes go through removeHealth to addHealth to setHealth, which can
 * call die; die then calls loseFashionItem. Listeners are told about each change through the
 * public delegate fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using Anima2D;

public abstract class New_BaseCharacter : MonoBehaviour, MultipartCollider2DInterface
{
    #region Delegates

    /// <summary>
    /// Each event below is a plain public delegate field, not a C# event, so any caller can replace
    /// the whole invocation list with an assignment; every raise site checks for null first.
    /// </summary>
    public delegate void DeathEvent(HealthModifyingInfo cause_of_modification);
    public delegate void HealthModifiedEvent(HealthModifyingInfo health_modifying_object);
    public delegate void LoseFashionItemEvent(New_BaseCharacter the_character);
    public delegate void MirrorEvent(New_BaseCharacter the_character);
    public delegate void RagdolledEvent(New_BaseCharacter the_character);
    public delegate void StartEvent(New_BaseCharacter the_character);
    public delegate void LayerChangeEvent(New_BaseCharacter the_character);

    #endregion

    #region Events

    /// <summary>
    /// Raised once by die, after _is_dead is set and before the fashion item is dropped.
    /// </summary>
    public DeathEvent onDeath;
    public HealthModifiedEvent onHealthModified;
    public RagdolledEvent onRagdolled;
    public LoseFashionItemEvent onLoseFashionItem;
    public MirrorEvent onMirror;
    public LayerChangeEvent onLayerChange;
    public StartEvent onScriptStart;

    #endregion

    #region Enums

    /// <summary>
    /// Tags each HealthModifyingInfo with its source; subclasses and listeners choose behaviour by
    /// this value.
    /// </summary>
    public enum CauseOfHealthModificationType
    {
        None = 0,

        // Breakable.
        Breakable = 100,

        // Debug.
        Debug = 200,

        // Environment.
        Environment = 300,

        // Explosion.
        Explosion = 400,

        // Limb.
        Limb = 500,

        // Projectile.
        Projectile = 600,

        // Special.
        Special = 700,

        // Unknown.
        Unknown = 800,
    }

    public enum CharacterSide
    {
        None, Left, Right
    }

    public enum LimbType
    {
        BackAnkle = 100,
        BackElbow = 200,
        BackHip = 300,
        BackKnee = 400,
        BackShoulder = 500,
        BackWrist = 600,
        FrontAnkle = 700,
        FrontElbow = 800,
        FrontHip = 900,
        FrontKnee = 1000,
        FrontShoulder = 1100,
        FrontWrist = 1200,
        Head = 1300,
        Neck = 1400,
        Pelvis = 1500,
        Torso = 1600,
    }

    #endregion

    #region Public Information Structures

    /// <summary>
    /// Record of one health change, built in setHealth and passed to onHealthModified or onDeath.
    /// </summary>
    public class HealthModifyingInfo
    {
        public CauseOfHealthModificationType cause_of_health_modification;
        public CharacterInfo health_modifying_object;
        public CharacterInfo health_modified_object;
        public ALTARIODateTime health_modification_datetime;
        public ObscuredInt health_modification_amount;
        public ObscuredBool caused_death;
        public ObscuredString limb_hit;

        /// <summary>
        /// The amount is the new absolute health that setHealth was asked to apply, not the size of
        /// the change.
        /// </summary>
        public HealthModifyingInfo(CauseOfHealthModificationType cause, CharacterInfo modifying_object, CharacterInfo modified_object, ObscuredInt modification_amount, ALTARIODateTime modification_datetime = null, ObscuredString the_limb_hit = null)
        {
            cause_of_health_modification = cause;
            health_modifying_object = modifying_object;
            health_modified_object = modified_object;
            // When no time is given, a new ALTARIODateTime is created here for the moment of
            // construction.
            health_modification_datetime = modification_datetime ?? new ALTARIODateTime();
            limb_hit = the_limb_hit;
            health_modification_amount = modification_amount;
            // Starts false; setHealth sets it to true only when the amount is zero or less.
            caused_death = false;
        }
    }

    // Information for a character such as name and possesions.
    public class CharacterInfo
    {
        public ObscuredString                 name;
        public ObscuredString                 fashion_item_name;
        public ObscuredString                 weapon_name;
        public CharacterSkillSheet          skill_sheet;
        public GameObject                   character_object;

        // Default constructor.
        public CharacterInfo()
        {
            
        }

        // Constructor with skill sheet.
        public CharacterInfo(ObscuredString the_name, CharacterSkillSheet the_skill_sheet, GameObject the_character_object)
        {
            name = the_name;
            fashion_item_name = "Nothing";
            weapon_name = "Nothing";
            skill_sheet = the_skill_sheet;
            character_object = the_character_object;
        }

        // Constructor without skill sheet. Skill sheet defaulted to instance of CharacterSkillSheet
        // when using this constructor.
        public CharacterInfo(ObscuredString the_name, GameObject the_character_object)
        {
            // Unlike the three-argument constructor, this one leaves fashion_item_name and
            // weapon_name unset instead of "Nothing". Awake uses this constructor, so the fashion
            // name stays unset until changeFashionItem runs.
            name = the_name;
            skill_sheet = new CharacterSkillSheet();
            character_object = the_character_object;
        }

        /// <summary>
        /// A null name short-circuits to a fixed message, so the other fields are only read when a
        /// name exists.
        /// </summary>
        public override string ToString()
        {
            if (name == null)
            {
                return "Empty Character Name.";
            }
            else
            {
                return name + " is wearing " + fashion_item_name + " and wielding " + weapon_name + ".";
            }
        }
    }

    // Skills for a character.
    public class CharacterSkillSheet
    {
        // Fire rate stat.
        public CharacterSkillStat fire_rate = new CharacterSkillStat();

        // Ammo capacity stat.
        public CharacterSkillStat ammo_capacity = new CharacterSkillStat();

        // Accuracy stat.
        public CharacterSkillStat accuracy = new CharacterSkillStat();

        // Projectile speed stat.
        public CharacterSkillStat projectile_speed = new CharacterSkillStat();

        // Weapon draw speed stat.
        public CharacterSkillStat weapon_draw_speed = new CharacterSkillStat();

        // Projectile impact stat.
        public CharacterSkillStat projectile_knockback_force = new CharacterSkillStat();

        // Luck stat.
        public CharacterSkillStat luck = new CharacterSkillStat();

        // Special charge rate stat.
        public CharacterSkillStat special_charge_rate = new CharacterSkillStat();

        // Adrenalin stat.
        public CharacterSkillStat adrenaline = new CharacterSkillStat();

        /// <summary>
        /// Each stat field is already built by its initializer, so the constructor has no work to
        /// do.
        /// </summary>
        public CharacterSkillSheet()
        {
            
        }
    }

    // Skill statistic of a character as an int.
    public class CharacterSkillStat
    {
        /// <summary>
        /// The default constructor gives max 10 and current 0, which makes the percentage 0.
        /// </summary>
        public ObscuredInt max_value;
        public ObscuredInt current_value;

        public CharacterSkillStat()
        {
            max_value = 10;
            current_value = 0;
        }

        public CharacterSkillStat(ObscuredInt _max_value, ObscuredInt _current_value)
        {
            max_value = _max_value;
            current_value = _current_value;
        }

        public ObscuredFloat percentage_of_current_value
        {
            get
            {
                // Both values are cast to float, so 3 of 10 gives 0.3 rather than integer 0. A max
                // of 0 raises no error: it gives NaN or infinity.
                return (float)current_value / (float)max_value;
            }
        }
    }

    // Spared information.
    public class Spare
    {
        /// <summary>
        /// Holds the two CharacterInfo records of a spare; nothing in this class fills it in.
        /// </summary>
        public CharacterInfo sparer;
        public CharacterInfo spared;

        public Spare()
        {
            
        }

        public Spare(CharacterInfo _sparer, CharacterInfo _spared)
        {
            sparer = _sparer;
            spared = _spared;
        }
    }

    #endregion

    #region Fields

    #region Character Info Structures

    /// <summary>
    /// Set only in Start, outside the main menu scene; it stays None there.
    /// </summary>
    protected CharacterSide                                 character_side;
    public CharacterInfo                                    character_info;

    #endregion

    #region Objects

    /// <summary>
    /// Bounds of the pelvis PolygonCollider2D, read once in Awake and not updated afterwards.
    /// </summary>
    public Bounds character_bounds;
    public Transform bottom_left;
    public Transform bottom_right;

    public GameObject current_fashion_item_game_object;

    /// <summary>
    /// Set in Awake; it is the search root for every limb except Pelvis itself, and its y rotation
    /// drives mirroring.
    /// </summary>
    protected GameObject pelvis; // Represents the pelvis bone.

    protected GameObject _selected_limb_object;         // The limb object that the user has selected in the editor.

    // IK colliders.
    public GameObject ik_front_hand;
    public GameObject ik_back_hand;
    public GameObject back_grip;

    protected GameObject flesh_wound_prefab;

    #endregion

    #region Booleans

    /// <summary>
    /// Set by mirror and never cleared in this class, so a character is mirrored at most once.
    /// </summary>
    protected ObscuredBool                              _is_mirrored;

    // Death.
    protected ObscuredBool                              _is_dead;
    public ObscuredBool                                 is_ragdoll;
    public ObscuredBool                                 is_ragdoll_dancing;
    public ObscuredBool                                 input_disabled;

    // Slow motion cinematic on character death.
    protected const float CHANCE_OF_SLOW_MOTION_DEATH = 0.125f;
    /// <summary>
    /// Rolled once in Awake; Update consumes it on the first frame after death.
    /// </summary>
    protected ObscuredBool                              slow_motion_death;

    /// <summary>
    /// Recomputed every frame in Update from collision_cooldown_timer; handleCollisionEnter2D
    /// returns early while it is false.
    /// </summary>
    protected ObscuredBool                              can_collide = true;

    #endregion

    #region Floats and Ints

    protected const float COLLISION_COOLDOWN_MAX = 0.1f;
    /// <summary>
    /// Starting at the maximum means the first Update pushes the timer past 0.1, so collisions are
    /// allowed unless something lowers the timer.
    /// </summary>
    protected ObscuredFloat collision_cooldown_timer = COLLISION_COOLDOWN_MAX;
    /// <summary>
    /// Holds the current absolute health. It is changed only through setHealth, which never stores
    /// a value below zero.
    /// </summary>
    protected ObscuredInt _health = 10;
    public ObscuredFloat velocity_damage_resistance = 5f;
    public ObscuredFloat velocity_damage_multiplier = 20;
    public ObscuredFloat knock_back_modifier = 6f;

    #endregion

    #region Misc Vectors

    
    // Default hand positions and rotations.
    protected ObscuredVector3                           back_hand_initial_position;
    protected ObscuredVector3                           front_hand_initial_position;

    protected ObscuredQuaternion                        back_hand_initial_rotation;
    protected ObscuredQuaternion                        front_hand_initial_rotation;

    // IK information.
    protected ObscuredVector3                           front_elbow_initial_position;
    protected ObscuredVector3                           front_elbow_initial_rotation;

    protected ObscuredVector3                           back_ik_initial_position;
    protected ObscuredQuaternion                        back_ik_initial_rotation;

    protected ObscuredVector3                           front_ik_initial_position;
    protected ObscuredQuaternion                        front_ik_initial_rotation;

    #endregion

    #region Collections/Enumerables

    /// <summary>
    /// Not filled anywhere in this class.
    /// </summary>
    protected List<HingeJoint2D>                        character_joints = new List<HingeJoint2D>();


    #endregion

    /// <summary>
    /// Filled in Awake with every child Rigidbody2D, inactive ones included, except those on the
    /// FashionItem layer or named with "Hit"; enableRagdoll makes each one non-kinematic.
    /// </summary>
    protected List<Rigidbody2D>                         _bones = new List<Rigidbody2D>();

    /// <summary>
    /// Maps each of the sixteen LimbType values to the object found under the pelvis in Awake;
    /// setDefaultStance and setLimbSize index it directly.
    /// </summary>
    protected Dictionary<LimbType, GameObject>          _limbs = new Dictionary<LimbType, GameObject>();
    /// <summary>
    /// Keyed by bone name, so that createFleshWound can look up a hit part by its GameObject name.
    /// Several bone keys share one sprite mesh, such as all spine bones sharing the Torso mesh.
    /// </summary>
    protected Dictionary<ObscuredString, SpriteMeshInstance> _limb_sorting_layers = new Dictionary<ObscuredString, SpriteMeshInstance>();

    #region Components

    /// <summary>
    /// Set by changeFashionItem and cleared to null by loseFashionItem.
    /// </summary>
    public FashionItem currently_equipped_fashion_item;

    #endregion

    // Tokens.
    protected ObscuredFloat deul_token_random_x_force = 15f;
    protected ObscuredFloat deul_token_min_y_force = 5f;
    protected ObscuredFloat deul_token_max_y_force = 15f;

    #endregion

    #region Properties

    /// <summary>
    /// Read-only view; writes go through setHealth.
    /// </summary>
    public ObscuredInt health
    {
        get
        {
            return _health;
        }
    }

    public GameObject selected_limb_object
    {
        get
        {
            return _selected_limb_object;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers that change it change what enableRagdoll
    /// iterates.
    /// </summary>
    public List<Rigidbody2D> bones
    {
        get
        {
            return _bones;
        }
    }

    public Dictionary<LimbType, GameObject> limbs
    {
        get
        {
            return _limbs;
        }
    }

    public Dictionary<ObscuredString, SpriteMeshInstance> limb_sorting_layers
    {
        get
        {
            return _limb_sorting_layers;
        }
    }

    public ObscuredBool is_mirrored
    {
        get
        {
            return _is_mirrored;
        }
    }

    public ObscuredBool is_dead
    {
        get
        {
            return _is_dead;
        }
    }

    #endregion

    #region MonoBehaviour Event Functions

    /// <summary>
    /// Order matters here. The limbs and the IK hands must be found before setDefaultStance reads
    /// them, and the pelvis must be found first because the limb searches start from it.
    /// Dictionary.Add throws on a duplicate key, so this code expects to run only once per
    /// instance.
    /// </summary>
    public virtual void Awake()
    {
        // Player Database.
        character_info = new CharacterInfo(PlayerDatabaseUtils.cleanString(gameObject.name), gameObject);

        // Objects.
        pelvis = GameManager.findGameObjectInChildrenAndSelf(gameObject, "Pelvis");

        // Limb objects.
        _limbs.Add(LimbType.Pelvis, pelvis);
        // A missing child name leaves a null entry (or whatever the lookup returns), which later
        // fails when setDefaultStance or setLimbSize reads its transform.
        _limbs.Add(LimbType.Torso, GameManager.findGameObjectInChildrenAndSelf(pelvis, "Torso"));
        _limbs.Add(LimbType.Neck, GameManager.findGameObjectInChildrenAndSelf(pelvis, "Neck"));
        _limbs.Add(LimbType.Head, GameManager.findGameObjectInChildrenAndSelf(pelvis, "Head"));
        _limbs.Add(LimbType.FrontShoulder, GameManager.findGameObjectInChildrenAndSelf(pelvis, "ShoulderFront"));
        _limbs.Add(LimbType.FrontElbow, GameManager.findGameObjectInChildrenAndSelf(pelvis, "ElbowFront"));
        _limbs.Add(LimbType.FrontWrist, GameManager.findGameObjectInChildrenAndSelf(pelvis, "WristFront"));
        _limbs.Add(LimbType.BackShoulder, GameManager.findGameObjectInChildrenAndSelf(pelvis, "ShoulderBack"));
        _limbs.Add(LimbType.BackElbow, GameManager.findGameObjectInChildrenAndSelf(pelvis, "ElbowBack"));
        _limbs.Add(LimbType.BackWrist, GameManager.findGameObjectInChildrenAndSelf(pelvis, "WristBack"));
        _limbs.Add(LimbType.FrontHip, GameManager.findGameObjectInChildrenAndSelf(pelvis, "HipFront"));
        _limbs.Add(LimbType.FrontKnee, GameManager.findGameObjectInChildrenAndSelf(pelvis, "KneeFront"));
        _limbs.Add(LimbType.FrontAnkle, GameManager.findGameObjectInChildrenAndSelf(pelvis, "AnkleFront"));
        _limbs.Add(LimbType.BackHip, GameManager.findGameObjectInChildrenAndSelf(pelvis, "HipBack"));
        _limbs.Add(LimbType.BackKnee, GameManager.findGameObjectInChildrenAndSelf(pelvis, "KneeBack"));
        _limbs.Add(LimbType.BackAnkle, GameManager.findGameObjectInChildrenAndSelf(pelvis, "AnkleBack"));

        // Sorting layers.
        _limb_sorting_layers.Add("Pelvis", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        // Each GetComponent call needs the named mesh object to exist; a missing one stops Awake
        // with an exception before later setup runs.
        _limb_sorting_layers.Add("Torso", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("Neck", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("Spine1", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("Spine2", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("Spine3", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("Spine4", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("Spine5", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Torso").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("Head", GameManager.findGameObjectInChildrenAndSelf(gameObject, "Head").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("ShoulderFront", GameManager.findGameObjectInChildrenAndSelf(gameObject, "ArmFront").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("ElbowFront", GameManager.findGameObjectInChildrenAndSelf(gameObject, "ArmFront").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("WristFront", GameManager.findGameObjectInChildrenAndSelf(gameObject, "ArmFront").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("ShoulderBack", GameManager.findGameObjectInChildrenAndSelf(gameObject, "ArmBack").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("ElbowBack", GameManager.findGameObjectInChildrenAndSelf(gameObject, "ArmBack").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("WristBack", GameManager.findGameObjectInChildrenAndSelf(gameObject, "ArmBack").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("HipFront", GameManager.findGameObjectInChildrenAndSelf(gameObject, "LegFront").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("KneeFront", GameManager.findGameObjectInChildrenAndSelf(gameObject, "LegFront").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("AnkleFront", GameManager.findGameObjectInChildrenAndSelf(gameObject, "LegFront").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("HipBack", GameManager.findGameObjectInChildrenAndSelf(gameObject, "LegBack").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("KneeBack", GameManager.findGameObjectInChildrenAndSelf(gameObject, "LegBack").GetComponent<SpriteMeshInstance>());
        _limb_sorting_layers.Add("AnkleBack", GameManager.findGameObjectInChildrenAndSelf(gameObject, "LegBack").GetComponent<SpriteMeshInstance>());

        // IK.
        ik_front_hand = GameManager.findGameObjectInChildrenAndSelf(gameObject, "HandFrontIK");
        // setDefaultStance and enableRagdoll rely on these IK objects; enableRagdoll destroys
        // both.
        ik_back_hand = GameManager.findGameObjectInChildrenAndSelf(gameObject, "HandBackIK");
        back_grip = GameManager.findGameObjectInChildrenAndSelf(gameObject, "Grip");

        flesh_wound_prefab = Resources.Load("FleshWound") as GameObject;

        _is_dead = false;

        // Bottom left and right check transforms.
        bottom_left = new GameObject().transform;
        // Two new, empty scene objects are parented to the character so they move with it.
        bottom_right = new GameObject().transform;

        bottom_left.SetParent(transform);
        bottom_right.SetParent(transform);

        // Middle calculation.
        character_bounds = pelvis.GetComponent<PolygonCollider2D>().bounds;

        // The corners are measured from the character's transform position, not from the bounds
        // centre. For a bounds size of 2 by 4 at the origin, bottom_left is (-1, -2) and
        // bottom_right is (1, -2).
        bottom_left.position = new Vector3(transform.position.x - character_bounds.size.x / 2f, transform.position.y - character_bounds.size.y / 2f);
        bottom_right.position = new Vector3(transform.position.x + character_bounds.size.x / 2f, transform.position.y - character_bounds.size.y / 2f);

        // Stores the unmirrored hand and IK pose; mirror captures it again after flipping.
        setDefaultStance();

        // All bones.
        foreach (Rigidbody2D rigidbody_2d in GetComponentsInChildren<Rigidbody2D>(true))
        {
            // NameToLayer is looked up once per rigidbody. Bodies on the FashionItem layer and
            // "Hit" bodies are left out so ragdolling does not change them.
            if (rigidbody_2d.gameObject.layer != LayerMask.NameToLayer("FashionItem") && !rigidbody_2d.name.Contains("Hit"))
            {
                _bones.Add(rigidbody_2d);
            }
        }

        // Slow motion cinematic on character death.
        if (Random.Range(0f, 1f) <= CHANCE_OF_SLOW_MOTION_DEATH)
        {
            // Random.Range returns a value from 0 to 1, so about one death in eight gets the
            // slow-motion effect.
            slow_motion_death = true;
        }
    }

    /// <summary>
    /// Runs after every Awake, so listeners attached during Awake receive onScriptStart.
    /// </summary>
    public virtual void Start()
    {
        if (onScriptStart != null)
        {
            onScriptStart(this);
        }

        // Collision scripts.
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>();

        // GetComponentsInChildren without true skips inactive objects, so colliders enabled later
        // get no CollisionDetection from here.
        for (ObscuredInt i = 0; i < colliders.Length; ++i)
        {
            // A collider is skipped if it already has CollisionDetection, belongs to a New_Weapon,
            // or sits on the FashionItem layer; each part is therefore wired once.
            if (!colliders[i].gameObject.GetComponent<CollisionDetection>() && !colliders[i].gameObject.GetComponent<New_Weapon>() && LayerMask.LayerToName(colliders[i].gameObject.layer) != "FashionItem")
            {
                CollisionDetection collision_manager = colliders[i].gameObject.AddComponent<CollisionDetection>();

                // Points the new component back at this character, which is how the handle*
                // callbacks below receive collisions for each part.
                collision_manager.setParentScript(this);
            }
        }

        // Characters in the main menu scene keep CharacterSide.None and are never mirrored here.
        if (SceneManager.GetActiveScene().name != "NewMainMenu")
        {
            // Everyone is in their default state when they are instantiated.
            if (pelvis.transform.position.x > Camera.main.transform.position.x)
            {
                // Example: a pelvis at x = 3 with the camera at x = 0 is on the Right and gets
                // mirrored to face left; x equal to the camera counts as Left.
                character_side = CharacterSide.Right;

                mirror();
            } else
            {
                character_side = CharacterSide.Left;
            }
        }
    }

    public virtual void Update()
    {
        // Slow motion cinematic on character death.
        if (TimeManager.instance && is_dead && slow_motion_death)
        {
            // The time scale change is asked for at most once per death, because the flag is
            // cleared straight after.
            TimeManager.instance.ChangeTimeScale(0.1f, 3f, 50f, 25f, this.ToString() + " character death slow motion event");
            slow_motion_death = false;
        }

        // The timer counts up every frame, so can_collide is false only while it is 0.1 seconds or
        // less.
        collision_cooldown_timer += Time.deltaTime;

        if (collision_cooldown_timer <= COLLISION_COOLDOWN_MAX)
        {
            can_collide = false;
        } else
        {
            can_collide = true;
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// The name is cleaned the same way as the character name in Awake, so it matches the child
    /// named "FashionItem" plus that name.
    /// </summary>
    public virtual void changeFashionItem(ObscuredString fashion_item_clean_name)
    {
        fashion_item_clean_name = PlayerDatabaseUtils.cleanString(fashion_item_clean_name);

        character_info.fashion_item_name = fashion_item_clean_name;

        // If no child matches, this new empty object stays the target, so
        // currently_equipped_fashion_item becomes null.
        GameObject to_activate = new GameObject();

        // The true flag includes inactive children, so hidden items are found and every item other
        // than the match ends up inactive.
        foreach (Transform child_transform in GetComponentsInChildren<Transform>(true))
        {
            // Not the fashion items game object container itself.
            if (child_transform.name != "FashionItems" && child_transform.name.Contains("FashionItem"))
            {
                if (child_transform.name == "FashionItem" + fashion_item_clean_name)
                {
                    to_activate = child_transform.gameObject;
                    // The match is first deactivated like the rest and then activated after the
                    // loop, so exactly one item object ends up active.
                    child_transform.gameObject.SetActive(false);

                    current_fashion_item_game_object = child_transform.gameObject;
                }
                else
                {
                    child_transform.gameObject.SetActive(false);
                }
            }
        }

        // Stored before activation; loseFashionItem later detaches this component.
        currently_equipped_fashion_item = to_activate.GetComponent<FashionItem>();

        to_activate.SetActive(true);

        if (is_mirrored)
        {
            // An item picked after mirroring is given the same y rotation and negative z scale as
            // the mirrored body, so it faces the same way.
            to_activate.transform.localEulerAngles = new Vector3(0, pelvis.transform.localEulerAngles.y - 180, 0);
            to_activate.transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, -1);
        }
    }

    // Sets the default stance. Also defines the default pose.
    public void setDefaultStance()
    {
        // IK information setting.
        back_ik_initial_position = ik_back_hand.transform.position;
        // Positions and rotations are world-space values from the current pose; the IK hands must
        // exist, so this cannot run after enableRagdoll has destroyed them.
        back_ik_initial_rotation = ik_back_hand.transform.rotation;

        front_ik_initial_position = ik_front_hand.transform.position;
        front_ik_initial_rotation = ik_front_hand.transform.rotation;

        back_hand_initial_position = limbs[LimbType.BackWrist].transform.position;
        back_hand_initial_rotation = limbs[LimbType.BackWrist].transform.rotation;

        front_hand_initial_position = limbs[LimbType.FrontWrist].transform.position;
        front_hand_initial_rotation = limbs[LimbType.FrontWrist].transform.rotation;
    }

    // Mirrors this object's x-axis.
    protected virtual void mirror()
    {
        // Already mirrored check.
        if (is_mirrored)
        {
            return;
        }

        // Each fashion item adjusts its own joints before the body is flipped.
        foreach (FashionItem fashion_item in GetComponentsInChildren<FashionItem>())
        {
            fashion_item.changeJoints();
        }

        // The y rotation is the pelvis local y minus 180, and the z scale is set to -1; together
        // they mirror the rig on the x axis.
        transform.localEulerAngles = new Vector3(0, pelvis.transform.localEulerAngles.y - 180, 0);
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, -1);

        // Only hinges on children that are active at this point are changed, because the search
        // leaves out inactive ones.
        foreach (HingeJoint2D hinge_joint in GetComponentsInChildren<HingeJoint2D>())
        {
            JointAngleLimits2D j = hinge_joint.limits;

            // Flipping the z scale reverses the sense of rotation, so each limit is negated to
            // keep the same physical range. Min and max are negated and swapped, so a range of
            // -30..90 becomes -90..30.
            j.min = -hinge_joint.limits.max;
            j.max = -hinge_joint.limits.min;

            hinge_joint.limits = j;

            // Disable Limits.
            if (hinge_joint.name.Contains("Shoulder") || hinge_joint.name.Contains("Elbow") || hinge_joint.name.Contains("Wrist"))
            {
                // Arm joints have their limits turned off after the flip, so shoulders, elbows and
                // wrists can turn freely.
                hinge_joint.useLimits = false;
            }
        }

        // Run after the rotation and limit changes so the joint anchors are reset to the flipped
        // pose.
        fixVisuallyBrokenBones();
        // Set before setDefaultStance and onMirror run, so both see the character as mirrored.
        _is_mirrored = true;

        // Always ensure default stance on mirroring.
        setDefaultStance();

        // Listeners are told only after the pose has been captured again.
        if (onMirror != null)
        {
            onMirror(this);
        }
    }

    protected virtual void die(HealthModifyingInfo health_modification_info)
    {
        // Don't die more than once.
        if (is_dead)
        {
            return;
        }

        // Set before onDeath runs, so a listener that changes health again hits the early return
        // in setHealth.
        _is_dead = true;

        // Receives the same info object whose caused_death flag setHealth set to true.
        if (onDeath != null)
        {
            onDeath(health_modification_info);
        }

        // Dropping the fashion item is part of every death.
        loseFashionItem();
    }

    public virtual void loseFashionItem()
    {
        // In the main menu the item is not detached, but the reference is still cleared below.
        if (currently_equipped_fashion_item != null)
        {
            if (SceneManager.GetActiveScene().name != "NewMainMenu")
            {
                // The 40 is passed straight to the item's detachFromCharacter.
                currently_equipped_fashion_item.detachFromCharacter(40f);
            }
        }

        // Runs whether or not an item was equipped, so onLoseFashionItem is raised even with
        // nothing to drop.
        currently_equipped_fashion_item = null;

        if (onLoseFashionItem != null)
        {
            onLoseFashionItem(this);
        }
    }

    public virtual void enableRagdoll()
    {
        if (is_ragdoll)
        {
            return;
        }

        // Set at the start so a second call returns early.
        is_ragdoll = true;

        // With both IK hands gone, setDefaultStance can no longer be used on this character.
        Destroy(ik_back_hand);
        Destroy(ik_front_hand);

        // A mirrored rig gets its joint anchors reset again before physics takes over.
        if (is_mirrored)
        {
            fixVisuallyBrokenBones();
        }

        if (onRagdolled != null)
        {
            onRagdolled(this);
        }

        // Listeners to onRagdolled run before this loop, so they still see the bones as kinematic.
        foreach (Rigidbody2D limb_rigidbody_2d in bones)
        {
            limb_rigidbody_2d.isKinematic = false;
        }
    }

    /// <summary>
    /// The amount is the new absolute health. The return value is true when the character is dead
    /// after the call, including when it was already dead.
    /// </summary>
    protected virtual ObscuredBool setHealth(CauseOfHealthModificationType cause, CharacterInfo modifying_object, ObscuredInt amount)
    {
        // Don't set the value of the health further if the character is dead.
        if (is_dead)
        {
            // A dead character ignores every change and raises no event.
            return true;
        }

        // The info records this character as the modified object and stamps the time of creation.
        HealthModifyingInfo modification_info = new HealthModifyingInfo(cause, modifying_object, character_info, amount);

        // Zero or less kills: health is clamped to 0 and die raises onDeath, but onHealthModified
        // is not raised for this change.
        if (amount <= 0)
        {
            modification_info.caused_death = true;

            _health = 0;

            die(modification_info);

            return true;
        }

        // There is no upper limit, so healing can raise health above its starting 10.
        _health = amount;

        if (onHealthModified != null)
        {
            onHealthModified(modification_info);
        }

        // False means the character is still alive.
        return false;
    }

    /// <summary>
    /// Turns a change into an absolute value. Example: with health 10, an amount of -4 sets health
    /// 6 and returns false.
    /// </summary>
    public virtual ObscuredBool addHealth(CauseOfHealthModificationType cause, CharacterInfo modifying_object, ObscuredInt amount)
    {
        return setHealth(cause, modifying_object, _health + amount);
    }

    /// <summary>
    /// Example: with health 6, removing 8 asks setHealth for -2, which kills the character and
    /// leaves health at 0.
    /// </summary>
    public virtual ObscuredBool removeHealth(CauseOfHealthModificationType cause, CharacterInfo modifying_object, ObscuredInt amount)
    {
        return addHealth(cause, modifying_object, -amount);
    }


    protected virtual void setLimbSize(ObscuredFloat amount, LimbType limb)
    {
        // The amount is added to each scale axis, not multiplied. A scale of 1 with 0.5 becomes
        // 1.5, and decreasing by 0.5 brings it back to 1.
        limbs[limb].transform.localScale += new Vector3(amount, amount, amount);
    }

    public virtual void increaseLimbSize(ObscuredFloat amount, LimbType limb)
    {
        setLimbSize(amount, limb);
    }

    /// <summary>
    /// Passes a negative amount, so a large decrease can take the scale to zero or below.
    /// </summary>
    public virtual void decreaseLimbSize(ObscuredFloat amount, LimbType limb)
    {
        increaseLimbSize(-amount, limb);
    }

    public virtual void setLayer(ObscuredString old_layer, ObscuredString new_layer)
    {
        // Gathers the transforms that GameManager returns for this object and old_layer.
        List<Transform> all_transforms = GameManager.getTransformsInChildrenAndSelf(gameObject, true, old_layer);

        foreach (Transform the_transform in all_transforms)
        {
            // LayerMask.NameToLayer gives the index of the new layer name, and it is looked up
            // again for each transform.
            the_transform.gameObject.layer = LayerMask.NameToLayer(new_layer);
        }

        if (onLayerChange != null)
        {
            onLayerChange(this);
        }
    }

    public virtual void createFleshWound(Collision2D other, GameObject this_collision_part)
    {
        // Nothing happens if the FleshWound resource failed to load in Awake.
        if (flesh_wound_prefab)
        {
            Vector2 contact_point;

            if (other.contacts.Length > 0)
            {
                // The first contact is clamped onto the part's collider bounds, so the wound sits
                // on the limb's box even when the contact point lies outside it.
                contact_point = this_collision_part.GetComponent<PolygonCollider2D>().bounds.ClosestPoint(other.contacts[0].point);
            } else
            {
                // With no contacts, the part's own position is used.
                contact_point = new Vector2(this_collision_part.transform.position.x, this_collision_part.transform.position.y);
            }
            
            // Create a gameobject at the collision point.
            if (DeviceData.gore_setting == "Insane" && !this_collision_part.name.Contains("Beard"))
            {
                // Created at the character's position and then reparented and moved, so it follows
                // the limb afterwards.
                GameObject flesh_wound_gameobject = Instantiate(flesh_wound_prefab, transform.position, transform.rotation);
                flesh_wound_gameobject.transform.SetParent(this_collision_part.transform);
                flesh_wound_gameobject.transform.position = contact_point;

                // Indexing the dictionary throws KeyNotFoundException when the part's name is not
                // one of the bone keys added in Awake.
                SpriteMeshInstance limb_sorting_layer = _limb_sorting_layers[this_collision_part.name];

                if (limb_sorting_layer)
                {
                    flesh_wound_gameobject.GetComponent<SpriteRenderer>().sortingLayerName = limb_sorting_layer.sortingLayerName;
                    // One order above the limb's mesh, so the wound draws over the limb in the
                    // same sorting layer.
                    flesh_wound_gameobject.GetComponent<SpriteRenderer>().sortingOrder = limb_sorting_layer.sortingOrder + 1;
                }
            }
        }
    }

    #endregion

    #region Collision Handling

    // CollisionDetection callback functions.
    public virtual void handleCollisionEnter2D(Collision2D collision_2d, GameObject this_collision_part)
    {
        // Can't collide to collide.
        if (!can_collide)
        {
            // The base version does nothing beyond this cooldown check; overrides add the real
            // collision handling.
            return;
        }
    }

    /// <summary>
    /// Empty by default; CollisionDetection forwards trigger and collision events from each part to
    /// these methods.
    /// </summary>
    public virtual void handleTriggerEnter2D(Collider2D collider_2d, GameObject this_collider_part)
    {
    }

    public virtual void handleCollisionStay2D(Collision2D collision_2d, GameObject this_collision_part)
    {
    }

    public virtual void handleTriggerStay2D(Collider2D collider_2d, GameObject this_collider_part)
    {
    }

    public virtual void handleCollisionExit2D(Collision2D collision_2d, GameObject this_collision_part)
    {
    }

    public virtual void handleTriggerExit2D(Collider2D collider_2d, GameObject this_collider_part)
    {
    }

    #endregion

    #region Uncategorised

    public void fixVisuallyBrokenBones()
    {
        // Something beings messed up somewhere else it would seem.
        foreach (HingeJoint2D hinge_joint in GetComponentsInChildren<HingeJoint2D>())
        {
            // Turning auto-configuration on lets Unity derive each connected anchor from the
            // current positions, and turning it off again keeps those anchors fixed from then on.
            hinge_joint.autoConfigureConnectedAnchor = true;
            hinge_joint.autoConfigureConnectedAnchor = false;
        }
    }

    #endregion
}
