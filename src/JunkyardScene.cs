/*
 * Runs the junkyard crane and magnet. On wake it may move the crane to a random x and sets the
 * music, and each frame it may slide the crane right. Each physics step, while the magnet is on
 * and still attached, it pulls loose bodies in range toward the magnet and kills characters it
 * catches. The public is_magnet_on and is_magnet_detached flags are switched by the magnet
 * activator and chain scripts.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class JunkyardScene : GameModeScene
{
    [SerializeField] private AudioClip music_track;
    [SerializeField] private GameObject crane;
    private ObscuredVector2 crane_position;
    [SerializeField] private Rigidbody2D[] chain;
    [SerializeField] private Rigidbody2D magnet;
    [SerializeField] private CircleCollider2D magnet_range;
    public ObscuredFloat magnet_power;
    [SerializeField] private ObscuredBool appear_at_random_position;
    [SerializeField] private ObscuredBool should_move_automatically;
    [SerializeField] private ObscuredFloat moving_speed;
    public ObscuredBool is_magnet_on;
    public ObscuredBool is_magnet_detached;
    public ObscuredBool affects_characters;

    private void Awake()
    {
        if (appear_at_random_position)
        {
            // Only x is randomised, between 0 and 15; y keeps the crane's placed height.
            crane_position = new Vector2(Random.Range(0f, 15f), crane.transform.position.y);
            crane.transform.position = crane_position;
        }
        AudioManager.instance.changeMusic(music_track);
    }

    private void Update()
    {
        if (should_move_automatically)
        {
            // The crane moves right at moving_speed units per second, with no end point here.
            crane.transform.position += Vector3.right * moving_speed * Time.deltaTime;
        }
    }

    private void FixedUpdate()
    {
        // Once the chain is broken, the magnet pulls nothing, even if it is still switched on.
        if (is_magnet_detached)
        {
            return;
        }
        if (is_magnet_on)
        {
            // Scans every Rigidbody2D in the scene each physics step and keeps only those whose
            // position lies inside magnet_range.
            Rigidbody2D[] rigidbody_2d_array = FindObjectsOfType<Rigidbody2D>();
            foreach (Rigidbody2D rigidbody in rigidbody_2d_array)
            {
                if (magnet_range.OverlapPoint(rigidbody.position))
                {
                    // Characters are pulled only when affects_characters is set. Handheld items,
                    // projectiles, waste, gibs and breakables are always pulled. Hair bodies are
                    // excluded in the next check.
                    if ((affects_characters && rigidbody.gameObject.layer == LayerMask.NameToLayer("Character")) || rigidbody.gameObject.tag == "HandheldItem" || rigidbody.gameObject.tag == "Projectile" || rigidbody.gameObject.tag == "Waste" || rigidbody.gameObject.layer == LayerMask.NameToLayer("Breakable") || rigidbody.gameObject.tag == "Gib")
                    {
                        if (rigidbody.gameObject.layer != LayerMask.NameToLayer("Hair"))
                        {
                            if (affects_characters && rigidbody.transform.root.gameObject.GetComponent<BaseCharacter>())
                            {
                                // Only living characters are killed, so each character's die call
                                // happens once, not on every step its parts stay in range.
                                if (affects_characters && rigidbody.transform.root.gameObject.GetComponent<BaseCharacter>() && !rigidbody.transform.root.gameObject.GetComponent<BaseCharacter>().is_dead)
                                {
                                    rigidbody.transform.root.gameObject.GetComponent<BaseCharacter>().die(BaseCharacter.CauseOfDeath.KilledByEnvironment);
                                }
                            }
                            // (magnet − body) divided by the distance is a unit direction, so the
                            // pull does not depend on distance. For example, power 20 with
                            // fixedDeltaTime 0.02 adds 0.4 to the velocity each step.
                            rigidbody.velocity += (magnet.position - rigidbody.position) * magnet_power / Vector2.Distance(rigidbody.position, magnet.position) * Time.fixedDeltaTime;
                        }
                    }
                }
            }
        }
    }
}
