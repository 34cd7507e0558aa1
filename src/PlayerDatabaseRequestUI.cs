/*
 * Plays a fade-in animation while a player database request is pending, kept in a static instance
 * that survives scene loads. The Animator's can_start_over bool blocks a restart until
 * finishAnimation is called, so overlapping requests play the fade-in once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerDatabaseRequestUI : MonoBehaviour {

    private Animator animator;
    public static PlayerDatabaseRequestUI instance;

    [SerializeField]
    private ObscuredFloat fake_seconds = 2f;  //The duration of the "fake" request panel

	// Use this for initialization
	void Awake () {
        SuperLogger.Log("PlayerDatabaseRequestUI Awake");
        // The static reference is overwritten by each Awake, so the latest instance wins.
        instance = this;
        DontDestroyOnLoad(instance);
        animator = GetComponent<Animator>();
	}

    public void startAnimation()
    {
        if(animator.GetBool("can_start_over"))
        {
            animator.Play("PDRFadeIn");
            animator.SetBool("can_start_over", false);
        }
    }

    public void finishAnimation()
    {
        animator.SetBool("can_start_over", true);
    }

    /// <summary>
    /// Wraps a fake_seconds wait in real time between start and finish, so it still completes while
    /// the game is paused.
    /// </summary>
    private IEnumerator testLoad()
    {
        startAnimation();
        yield return new WaitForSecondsRealtime((float)fake_seconds); //Wait for fake_seconds
        finishAnimation();
    }
}
