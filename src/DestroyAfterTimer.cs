using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

//used to destroy a gameObject after a certain time, used for waste projectiles, vfxs
public class DestroyAfterTimer : MonoBehaviour {

    protected ObscuredFloat timer;
    [SerializeField]
    protected ObscuredFloat duration;

    //used to start the timer after the end of the scene prestart
    [SerializeField]
    protected ObscuredBool may_start_timer;

    private void Awake()
    {
        timer = duration;
    }

    private void OnEnable()
    {
        // The countdown waits for the next scene load that happens while this is enabled, unless
        // may_start_timer is already ticked in the Inspector. Once set, it is never cleared.
        SceneManager.sceneLoaded += startTimer;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= startTimer;
    }

    private void Update()
    {
        if (may_start_timer) {
            timer -= Time.deltaTime;
            if (timer <= 0f)
                Destroy(gameObject);
        }
    }

    private void startTimer(Scene scene, LoadSceneMode mode)
    {
        may_start_timer = true;
    }

}
