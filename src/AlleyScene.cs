/*
 * Runs the alley stage. It sets the music on wake. Once event_started is true, it drops a
 * smith_ragdoll_prefab copy 10 units above the AlleyParticlesEvent object every spawn_delay
 * seconds until amount_of_ragdolls reaches zero, and throws each ragdoll at the first AI or first
 * player character.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AlleyScene : GameModeScene
{
	[SerializeField] private AudioClip music_track;
	private AlleyParticlesEvent matrix_like_particles;
	[SerializeField] private GameObject smith_ragdoll_prefab;
	[SerializeField] private ObscuredInt amount_of_ragdolls;
	[SerializeField] private ObscuredFloat ragdolls_push_force;
	[SerializeField] private ObscuredFloat spawn_delay;
	private ObscuredFloat timer;
	public ObscuredBool event_started;
	public ObscuredBool will_attack_ai_character;

    private void Awake()
    {
		AudioManager.instance.changeMusic(music_track);
		// The countdown starts at spawn_delay because the spawn check below does not test
		// event_started, so a zero timer would drop a ragdoll before the event begins.
		timer = spawn_delay;
	}

	private void Start()
    {
		matrix_like_particles = Object.FindObjectOfType<AlleyParticlesEvent>();
	}

	private void Update()
    {
		if (event_started)
        {
			timer -= Time.deltaTime;
		}
		// With spawn_delay 2 and amount_of_ragdolls 3, ragdolls drop at 2, 4 and 6 seconds after
		// the event starts, and then the count stops further spawns.
		if (timer <= 0 && amount_of_ragdolls > 0)
        {
			timer = spawn_delay;
			GameObject smith_ragdoll = Instantiate(smith_ragdoll_prefab, matrix_like_particles.transform.position + new Vector3(0, 10, 0), Quaternion.identity);
			if (will_attack_ai_character)
            {
				foreach (Rigidbody2D ragdoll_part in smith_ragdoll.GetComponentsInChildren<Rigidbody2D>())
				{
					// Every Rigidbody2D part gets the same speed, ragdolls_push_force, along its
					// own line to the target, so the whole body flies as one; the target list
					// needs an entry at index 0.
					ragdoll_part.velocity = (CharacterManager.new_ai_characters[0].transform.position - ragdoll_part.transform.position).normalized * ragdolls_push_force;
				}
			}
            else
            {
				foreach (Rigidbody2D ragdoll_part in smith_ragdoll.GetComponentsInChildren<Rigidbody2D>())
				{
					ragdoll_part.velocity = (CharacterManager.new_player_characters[0].transform.position - ragdoll_part.transform.position).normalized * ragdolls_push_force;
				}
			}
			amount_of_ragdolls--;
		}
	}
}
