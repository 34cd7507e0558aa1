/*
 * Runs the intro screen: Start keeps the device in landscape, and each frame Update waits until
 * NewInternetChecker reports its check done and the splash screen has ended. While the animator is
 * still in its "Nothing" state, Update starts "Intro" and calls Translator.Translate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    Animator animator;

    public AudioSource whooshSound;

    private void Awake()
    {
        animator = (Animator)GetComponent(typeof(Animator));
    }

    private void Start()
    {
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        // Forcing LandscapeLeft first, then switching to AutoRotation, lets the device rotate only
        // between the landscape sides enabled above.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    private void Update()
    {
        if (NewInternetChecker.IsCheckDone)
        {
            if (Application.isShowingSplashScreen == false)
            {
                // Playing "Intro" moves the animator out of "Nothing", which keeps this block from
                // repeating every frame.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Nothing"))
                {
                    animator.Play("Intro");

                    Translator.Translate();
                }
            }
        }
    }

    /// <summary>
    /// whooshSound must be assigned, or this call throws.
    /// </summary>
    public void PlayWhooshSound()
    {
        whooshSound.Play();
    }
}
