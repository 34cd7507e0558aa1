/*
 * Spawning the rabbit ends any active game mode as a player win and plays its appear sound. It
 * turns around on the y axis when it starts right of the camera. A projectile hit calls die, which
 * hands the bones to physics, hides the eye and sets is_dead.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Rabbit : MonoBehaviour
{
	[SerializeField]
	private GameObject eye;
	[SerializeField]
	private AudioClip appear_sound;
	[SerializeField]
	private AudioClip death_sound;
	[HideInInspector]
	public ObscuredBool is_dead;
	Rigidbody2D[] bones;

	private void Start()
	{
		if (GameManager.game_mode != null)
		{
			GameManager.game_mode.playerWin();
			GameManager.game_mode.game_is_over = true;
		}
		bones = GetComponentsInChildren<Rigidbody2D>();
		if (transform.position.x > Camera.main.transform.position.x)
		{
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y - 180, transform.eulerAngles.z);
		}
		AudioManager.instance.playSound(gameObject, appear_sound, true, true);
	}

	private void Update()
	{
		if (SceneManager.GetActiveScene().name.Contains("Truck") && !is_dead)
		{
			// In scenes whose name contains Truck, the rabbit follows the first entry of
			// GameMode.ai_scripts until it dies, so that list must not be empty.
			transform.position = GameMode.ai_scripts[0].transform.position;
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Projectile" || collision.gameObject.layer == LayerMask.NameToLayer("Projectile"))
		{
			die();
		}
	}

	public void die()
	{
		// This guard makes repeat hits play the death sound only once.
		if (is_dead)
		{
			return;
		}
		GetComponent<Animator>().StopPlayback();
		AudioManager.instance.playSound(gameObject, death_sound, true, true);

		foreach (var bone in bones)
		{
			bone.isKinematic = false;
		}
		eye.SetActive(false);
		is_dead = true;
	}
}
