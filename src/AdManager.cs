using UnityEngine;
using AppodealAds.Unity.Api; // For Appodeal's public functions.
using AppodealAds.Unity.Common; // For Appodeal's interface functions.
using CodeStage.AntiCheat.ObscuredTypes; // For ObscuredFloat, ObscuredInt, and ObscuredBool instead of normal floats, ints, and bools.

// AdManager handles the initialization and managment of Appodeal.
public class AdManager : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener
{
	/// <summary>
	/// Set in Awake; the static display methods go through it, so an AdManager must have awoken
	/// before any ad is requested. A later AdManager replaces it.
	/// </summary>
	public static AdManager instance;
	
	// Callback functions.
	public delegate void OnAdClosedCallback();
	public delegate void OnAdFailedCallback();
	public delegate void OnAdLoadedCallback();
	/// <summary>
	/// The slots are static and hold one request at a time: each display call overwrites all three,
	/// so only the latest request's callbacks fire.
	/// </summary>
	private static OnAdClosedCallback onAdClosedCallback;
	private static OnAdFailedCallback onAdFailedCallback;
	private static OnAdLoadedCallback onAdLoadedCallback;
	
	private void Awake()
	{
		// Persist across changing scenes so that the application can remeber the callbacks.
		DontDestroyOnLoad(gameObject);
		instance = this;
		
		// Set the listeners this script is going to use in Appodeal.
		Appodeal.setInterstitialCallbacks(instance);
		Appodeal.setRewardedVideoCallbacks(instance);
	}
	
	// Interstium Ad Callbacks
	public void onInterstitialLoaded(bool is_precache)
	{
		Debug.Log("Interstitial loaded");
		
		if(onAdLoadedCallback != null)
		{
			onAdLoadedCallback();
			// The loaded slot is shared by interstitial and rewarded loads. Whichever load event
			// arrives first calls it, then clears it so it fires once.
			onAdLoadedCallback = null;
		}
		else
		{
			Debug.Log("onAdLoadedCallback is null for interstitial ad");
		}
	}
	
	public void onInterstitialFailedToLoad()
	{
		Debug.Log("Interstitial failed");
		
		// Call the callback if it is not null.
		if(onAdFailedCallback != null)
		{
			onAdFailedCallback();
			// A load failure calls the failed callback once and clears it. displayAd calls it
			// without clearing, so it stays set after a failed display.
			onAdFailedCallback = null;
		}
		else
		{
			Debug.Log("onAdFailedCallback is null for interstitial ad");
		}
	}
	
	public void onInterstitialShown()
	{
		Debug.Log("Interstitial opened");
	}
	
	public void onInterstitialClicked()
	{
		Debug.Log("Interstitial clicked");
	}
	
	/// <summary>
	/// Only an interstitial close resets the level counter; a rewarded video close leaves it as it
	/// is.
	/// </summary>
	public void onInterstitialClosed()
	{
		Debug.Log("Interstitial closed");
		
		// Reset the counter for levels between interstitials.
		Account.levels_till_next_interstitial = Account.levels_till_next_interstitial_original_value;
		
		// Call the callback if it is not null.
		if(onAdClosedCallback != null)
		{
			onAdClosedCallback();
			
			// Set the callback to null to prevent the user from being able to double dip on callback by:
			// 1. tapping this ad to get their automatic reward.
			// 2. exitting out of the menu UI before the ad closed is called.
			// 3. entering the menu UI again and getting the free ad.
			onAdClosedCallback = null;
		}
		else
		{
			Debug.Log("onAdClosedCallback is null for interstitial ad");
		}
	}
	
	// Rewarded Video Ad Callbacks
	public void onRewardedVideoLoaded()
	{
		Debug.Log("Video loaded");
		
		if(onAdLoadedCallback != null)
		{
			onAdLoadedCallback();
			onAdLoadedCallback = null;
		}
		else
		{
			Debug.Log("onAdLoadedCallback is null for rewarded ad");
		}
	}
	
	public void onRewardedVideoFailedToLoad()
	{
		Debug.Log("Video failed");
		
		// Call the callback if it is not null.
		if(onAdFailedCallback != null)
		{
			onAdFailedCallback();
			onAdFailedCallback = null;
		}
		else
		{
			Debug.Log("onAdFailedCallback is null for rewarded ad");
		}
	}
	
	public void onRewardedVideoShown()
	{
		Debug.Log("Video shown");
	}
	
	public void onRewardedVideoFinished(int amount, string name)
	{
		Debug.Log("Reward: " + amount + " " + name);
	}
	
	/// <summary>
	/// The closed callback runs whatever the value of finished, so a video closed early still
	/// triggers it.
	/// </summary>
	public void onRewardedVideoClosed(bool finished)
	{
		Debug.Log("Video closed");
		
		// Call the callback if it is not null.
		if(onAdClosedCallback != null)
		{
			onAdClosedCallback();
			
			// Set the callback to null to prevent the user from being able to double dip on callback by:
			// 1. tapping this ad to get their automatic reward.
			// 2. exitting out of the menu UI before the ad closed is called.
			// 3. entering the menu UI again and getting the free ad.
			onAdClosedCallback = null;
		}
		else
		{
			Debug.Log("onAdClosedCallback is null for rewarded ad");
		}
	}
	
	// Editor mock functions for ad.
	public void mockInterstitialForEditor()
	{
		// Skip API calls and show the callbacks.
		onInterstitialLoaded(true);
		onInterstitialShown();
		onInterstitialClicked();
		onInterstitialClosed();
	}
	
	public void mockRewardedVideoForEditor()
	{
		// Skip API calls and show the callbacks.
		onRewardedVideoLoaded();
		onRewardedVideoShown();
		onRewardedVideoFinished(1, "redo");
		onRewardedVideoClosed(true);
	}
	
	/// <summary>
	/// This leaves out the close event, matching demoDisplayRewardedVideo, which reports success
	/// through the loaded callback and leaves no closed callback.
	/// </summary>
	public void demoMockRewardedVideoForEditor()
	{
		// Skip API calls and show the callbacks.
		onRewardedVideoLoaded();
		onRewardedVideoShown();
		onRewardedVideoFinished(1, "redo");
	}
	
	// Functions
	public static void displayInterstitial(OnAdClosedCallback on_ad_closed_callback, OnAdFailedCallback on_ad_failed_callback)
	{
		// Record the callbacks.
		onAdLoadedCallback = null;
		onAdClosedCallback = on_ad_closed_callback;
		onAdFailedCallback = on_ad_failed_callback;
		
		instance.displayAd(Appodeal.INTERSTITIAL);
	}
	
	
	/// <summary>
	/// Clearing the loaded slot stops a callback left from an earlier demo request from firing when
	/// this video loads.
	/// </summary>
	public static void displayRewardedVideo(OnAdClosedCallback on_ad_closed_callback, OnAdFailedCallback on_ad_failed_callback)
	{
		// Record the callbacks.
		onAdLoadedCallback = null;
		onAdClosedCallback = on_ad_closed_callback;
		onAdFailedCallback = on_ad_failed_callback;
		
		instance.displayAd(Appodeal.REWARDED_VIDEO);
	}
	
	/// <summary>
	/// In this path success is signalled by the load event; the closed slot is null, so closing the
	/// video only logs.
	/// </summary>
	public static void demoDisplayRewardedVideo(OnAdLoadedCallback on_ad_loaded_callback, OnAdFailedCallback on_ad_failed_callback)
	{
		// Record the callbacks.
		onAdLoadedCallback = on_ad_loaded_callback;
		onAdClosedCallback = null;
		onAdFailedCallback = on_ad_failed_callback;
		
		instance.displayAd(Appodeal.REWARDED_VIDEO);
	}
	
	/// <summary>
	/// Appodeal.show is called only when the ad type is already loaded. When offline or not loaded,
	/// the failed callback runs at once, before this method returns.
	/// </summary>
	public void displayAd(ObscuredInt ad_type)
	{
		// Check to see if the device is offline.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			// Call the callback if it is not null.
			if(onAdFailedCallback != null)
			{
				// Unlike the load-failure handlers, this path leaves onAdFailedCallback set after
				// calling it.
				onAdFailedCallback();
			}
			else
			{
				Debug.Log("onAdFailedCallback is null when network is not reachable");
			}
		}
		// Check to see if the ad type is loaded.
		else if(Appodeal.isLoaded(ad_type)) 
		{
			Appodeal.show(ad_type);
		}
		// Otherwise call the failed callback.
		else
		{
			Debug.Log("Ad of type " + ad_type + " is not loaded");
			
			// Call the callback if it is not null.
			if(onAdFailedCallback != null)
			{
				onAdFailedCallback();
			}
			else
			{
				Debug.Log("onAdFailedCallback is null when ad is not loaded");
			}
		}
	}
	
	public static void displayFailedToLoadAdMessage()
	{
		// Begin by setting up localized strings.
		ObscuredString localized_failed_to_load_ad_message;
		// Any language other than Russian gets the English message.
		if(Localizer.current_language_name == "Russian")
		{
			localized_failed_to_load_ad_message = "Невозможно подключиться для загрузки рекламы.";
		}
		else
		{
			localized_failed_to_load_ad_message = "Could not connect to load ad.";
		}
		
		// Then show the message stating that the ad could not be loaded.
		UIManager.enableMessageWindow(localized_failed_to_load_ad_message);
	}
}
