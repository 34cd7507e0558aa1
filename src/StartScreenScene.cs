/*
 * Plays the start-screen music through a low-pass filter at 800 and loads the "NewMainMenu" scene
 * when the screen is touched.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

using CodeStage.AntiCheat.ObscuredTypes;
public class StartScreenScene : MonoBehaviour
{
    protected const float MUFFLED_LOW_PASS = 800f;

    protected ObscuredBool is_loading_main_menu;

    [SerializeField]
    protected AudioClip music_track;

    
    private void Awake()
    {
        AudioManager.instance.changeMusic(music_track);
        AudioManager.instance.setLowpass(MUFFLED_LOW_PASS, AudioManager.SoundType.Music);
    }

    private void Start()
    {
        is_loading_main_menu = false;
    }

    private void Update()
    {
        // Checked every frame with no guard, so each touch-down frame issues the load call.
        if (MobileInput.getTouchDown())
        {
            is_loading_main_menu = true;
            ALTARIOSceneManager.LoadScene("NewMainMenu");
        }
    }
}
