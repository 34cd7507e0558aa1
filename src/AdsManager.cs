/*
 * Sets up the Appodeal SDK for interstitial and non-skippable video ads and handles its callbacks.
 * Awake asks for Android permissions. Start sets logging and test mode, turns on caching,
 * initializes the SDK with a consent flag read from PlayerPrefs, and registers this component as
 * the listener. The static ShowInterstitial and ShowRewarded methods show an ad when one is ready
 * and otherwise only request a cache. The callbacks pause the game, track IsRewardedReady, grant a
 * life after a video and send Unity Analytics custom events.
 */
using System.Collections.Generic;
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.SceneManagement;

using UnityEngine.Analytics; // gamemetrics

public class AdsManager : MonoBehaviour, IPermissionGrantedListener, IInterstitialAdListener, INonSkippableVideoAdListener
{	
	/// <summary>
	/// Set true when a video reports loaded and false when one fails to load. It is static so other
	/// scripts can read it without a reference.
	/// </summary>
	public static bool IsRewardedReady;
	
	/// <summary>
	/// Inspector switches, and a Development build turns both on regardless of their values.
	/// </summary>
	public bool testingToggle;
	public bool loggingToggle;
	
	string appKey = "YOUR_APPODEAL_APP_KEY";
	
	void Awake()
	{
		// Runs in Awake so the request comes before Start initializes the SDK. The answers arrive
		// in writeExternalStorageResponse and accessCoarseLocationResponse.
		Appodeal.requestAndroidMPermissions(this);
	}
	
	void Start()
	{
		if (loggingToggle || Debug.isDebugBuild) // set manually logging or Development build together
		{
			Appodeal.setLogLevel(Appodeal.LogLevel.Verbose);
		}
		else
		{	
			Appodeal.setLogLevel(Appodeal.LogLevel.None);
		}

		Appodeal.setTesting(testingToggle || Debug.isDebugBuild); // set manually testing mode or Development build together
		
		// Additional methods:
		Appodeal.disableLocationPermissionCheck(); // if you don't want to use permission <uses-permission android:name="android.permission.ACCESS_COARSE_LOCATION" />
		Appodeal.disableWriteExternalStoragePermissionCheck(); // if you don't want to use permission <uses-permission android:name="android.permission.WRITE_EXTERNAL_STORAGE />
		
		Appodeal.setChildDirectedTreatment(false); // The default value is "false".
												  // Set to "true" if you want your applications to be treated as child-directed for purposes of the Children's Online Privacy Protection Act (COPPA)
		
		Appodeal.muteVideosIfCallsMuted(true); // TRUE is default value. Control for mute video content at a general level if user ringtone or notification is muted.
		
		// Caching is set for the same two ad types that initialize receives below.
		Appodeal.setAutoCache(Appodeal.INTERSTITIAL, true);
		Appodeal.cache(Appodeal.INTERSTITIAL);
		Appodeal.setAutoCache(Appodeal.NON_SKIPPABLE_VIDEO, true);
		Appodeal.cache(Appodeal.NON_SKIPPABLE_VIDEO);
		
		// Check GDPR Consent.
		int result = PlayerPrefs.GetInt("result_gdpr_sdk", 0);
		Debug.Log("result_gdpr_sdk: "+ result);
		
		// The two type constants are combined with bitwise OR into one mask.
		Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.NON_SKIPPABLE_VIDEO, result == 1);
		
		Appodeal.setInterstitialCallbacks(this);
		Appodeal.setNonSkippableVideoCallbacks(this);		
	}
	
	/// <summary>
	/// Static, so it works only once an AdsManager's Start has initialized the SDK.
	/// </summary>
	public static void ShowInterstitial()
	{
		// If no interstitial is loaded, this call shows nothing and only requests a cache, so the
		// caller has to try again later. When one is loaded, the ad counter is reset before
		// showing.
		if(Appodeal.isLoaded(Appodeal.INTERSTITIAL))
		{			
			string event_name = "Advertisement";
			Dictionary <string, object> event_params = new Dictionary <string, object>(){
			{"Appodeal Interstitial", GameData.nickname + " just got an interstitial ad."}};
			Analytics.CustomEvent(event_name, event_params);
			
			GameData.show_ad_counter = GameData.show_ad_counter_reset;	
			Appodeal.show(Appodeal.INTERSTITIAL);
		}
		else
		{	
			Appodeal.cache(Appodeal.INTERSTITIAL);	
		}
	}
	
	public static void ShowRewarded()
	{
		// The reward is not given here. It is granted in onNonSkippableVideoClosed.
		if (Appodeal.canShow(Appodeal.NON_SKIPPABLE_VIDEO))
		{
			Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
		}
		else
		{	
			Appodeal.cache(Appodeal.NON_SKIPPABLE_VIDEO);
		}
	}
	
	void OnApplicationFocus(bool hasFocus)
	{
		// Only regaining focus is passed on to the SDK; losing focus does nothing.
		if (hasFocus)
		{
			Appodeal.onResume();
		}
	}
	
	#region InterstitialAd callback handlers
	public void onInterstitialLoaded(bool isPrecache)
	{
		print("Appodeal. Interstitial loaded");
	}
	
	public void onInterstitialFailedToLoad()
    {
		print("Appodeal. Interstitial failed");
    }

    public void onInterstitialShown()
    {
		print("Appodeal. Interstitial opened");

		GameData.Pause();
		// audio_pause is 1 while the interstitial is on screen and 2 after it closes.
		GameData.audio_pause = 1;
    }

    public void onInterstitialClosed()
    {
		print("Appodeal. Interstitial closed");
       
		GameData.UnPause();
		GameData.audio_pause = 2;
		
		// The scene at build index 7 runs at time scale 1.7, so that speed is set again after
		// unpausing. Other scenes keep whatever UnPause sets.
		if (SceneManager.GetActiveScene().buildIndex == 7)
		{	
			Time.timeScale = 1.7f;
		}
	}	

    public void onInterstitialClicked()
    {
		print("Appodeal. Interstitial clicked");
    }
	
	public void onInterstitialExpired()
	{
		print("Appodeal. Interstitial expired");
	}
	#endregion
	
	#region  NonSkippableVideoAd callback handlers
	public void onNonSkippableVideoLoaded(bool isPrecache)
	{
		Debug.Log("NonSkippable Video loaded");
		IsRewardedReady = true;
	}

	public void onNonSkippableVideoFailedToLoad()
	{
		Debug.Log("NonSkippable Video failed to load");
		IsRewardedReady = false;
		
		string event_name = "Advertisement";
		Dictionary <string, object> event_params = new Dictionary <string, object>(){
		{"Appodeal Video Advertisement", GameData.nickname + " failed to load the video."}};
		Analytics.CustomEvent(event_name, event_params);
	}

	public void onNonSkippableVideoShown()
	{
		Debug.Log("NonSkippable Video opened");
		// The flag stays true while the video is on screen and is cleared when it closes.
		VideoAdButton.audio_pause = true;
	}

	public void onNonSkippableVideoClosed(bool isFinished)
	{
		Debug.Log("NonSkippable Video, finished:"+ isFinished);
		VideoAdButton.audio_pause = false;
		
		// The life is granted on close whether or not isFinished is true. oneShot is set to true
		// first, so a further close grants nothing until other code resets the flag. For example,
		// 3 lives become 4, which is saved under "Lives" before Translator.Translate runs.
		if (!VideoAdButton.oneShot)
		{
			VideoAdButton.oneShot = true;
			
			GameData.lives ++;
			PlayerPrefs.SetInt("Lives", GameData.lives); // save
			Translator.Translate();
		}
		
		string event_name = "Advertisement";
		Dictionary <string, object> event_params = new Dictionary <string, object>(){
		{"Appodeal Video Advertisement", GameData.nickname + " closed the video."}};
		Analytics.CustomEvent(event_name, event_params);
	}

	public void onNonSkippableVideoFinished()
	{
		Debug.Log("NonSkippable Video finished");
		
		string event_name = "Advertisement";
		Dictionary <string, object> event_params = new Dictionary <string, object>(){
		{"AppMediation Video Advertisement", GameData.nickname + " watched the video."}};
		Analytics.CustomEvent(event_name, event_params);
	}
	
	public void onNonSkippableVideoExpired()
	{
		Debug.Log("NonSkippable Video expired");
	}
	#endregion

	#region Permission Listener
    public void writeExternalStorageResponse(int result) 
	{
        // A result of 0 means granted, and any other value is logged as refused. Both cases only
        // log.
        if (result == 0)
		{
            Debug.Log("WRITE_EXTERNAL_STORAGE permission granted");
        }
		else
		{
            Debug.Log("WRITE_EXTERNAL_STORAGE permission grant refused");
        }
    }

    public void accessCoarseLocationResponse(int result)
	{
        if (result == 0)
		{
            Debug.Log("ACCESS_COARSE_LOCATION permission granted");
        }
		else
		{
            Debug.Log("ACCESS_COARSE_LOCATION permission grant refused");
        }
    }
    #endregion
}
