/*
 * Sells five consumable lives packs through OpenIAB and credits the player when the store reports
 * a purchase. Enabling the component subscribes handlers to the billing events, and disabling
 * removes them. Once billing is reported supported, the five SKUs are queried and any still-owned
 * copies are consumed. A buy method sets the static processing_payment flag and starts a purchase.
 * The success handler consumes the purchase, adds lives and fame tokens to GameData, and marks the
 * account VIP; then it fetches the gamer profile from the GameUp session and records an analytics
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameUp;
using GameUp.Client;
using GameUp.SessionClient;
using OnePF;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Analytics;


public class IAP : MonoBehaviour
{

	void OnEnable()
	{
		// Attach OpenIAB event listeners
		OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;




	}
	/// <summary>
	/// Removes exactly the handlers added in OnEnable, so a disabled component gets no billing
	/// callbacks and re-enabling does not subscribe a handler twice.
	/// </summary>
	void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
	}

	void OnBillingSupported()
	{
		print("Billing is supported");
		// This list must match the SKUs checked in OnQueryInventorySucceeded and handled in
		// OnPurchaseSucceded, or a pack is left out of the startup query.
		OpenIAB.queryInventory(new string[]{"5_lives_1200ft","12_lives_2400ft","50_lives_10000ft", "150_lives_25000ft", "500_lives_1000000ft"});
	}

	void OnBillingNotSupported(string error)
	{
		print("Billing not supported: " + error);
	}

	// consumes any purchases still owned on successful query
	void OnQueryInventorySucceeded(OnePF.Inventory inventory)
	{
		print("Query inventory succeeded: " + inventory);
		// Each SKU is checked on its own, so several owned packs are all consumed, and a null
		// purchase means that SKU is not owned. Consuming here calls no givePlayer method, so no
		// lives are credited for these leftovers.
		if (inventory.GetPurchase ("5_lives_1200ft") != null) {
			OpenIAB.consumeProduct (inventory.GetPurchase ("5_lives_1200ft"));
		}

		if (inventory.GetPurchase ("12_lives_2400ft") != null) {
			OpenIAB.consumeProduct (inventory.GetPurchase ("12_lives_2400ft"));
		}

		if (inventory.GetPurchase ("50_lives_10000ft") != null) {
			OpenIAB.consumeProduct (inventory.GetPurchase ("50_lives_10000ft"));
		}

		if (inventory.GetPurchase ("150_lives_25000ft") != null) {
			OpenIAB.consumeProduct (inventory.GetPurchase ("150_lives_25000ft"));
		}

		if (inventory.GetPurchase ("500_lives_1000000ft") != null) {
			OpenIAB.consumeProduct (inventory.GetPurchase ("500_lives_1000000ft"));
		}

	}

	void OnQueryInventoryFailed(string error)
	{
		print("Query inventory failed: " + error);
	}

	// These SKUs come from Developer Console
	public void buy5lives()
	{
		// Set before the store call so code reading the public static flag sees a payment in
		// progress. The purchase-succeeded, purchase-failed, consume-succeeded and consume-failed
		// handlers all clear it.
		processing_payment = true;
		OpenIAB.purchaseProduct("5_lives_1200ft", string.Empty);
	}

	public void buy12lives()
	{
		processing_payment = true;
		OpenIAB.purchaseProduct("12_lives_2400ft", string.Empty);
	}

	public void buy50lives()
	{
		processing_payment = true;
		OpenIAB.purchaseProduct("50_lives_10000ft", string.Empty);
	}

	public void buy150lives()
	{
		processing_payment = true;
		OpenIAB.purchaseProduct("150_lives_25000ft", string.Empty);
	}

	public void buy500lives()
	{
		processing_payment = true;
		OpenIAB.purchaseProduct("500_lives_1000000ft", string.Empty);
	}






	void OnPurchaseSucceded(OnePF.Purchase purchase)
	{
		print("Purchase succeded: " + purchase.Sku);
		// The SKU selects the pack. Each case consumes the purchase, credits lives and fame
		// tokens, and stores "VIP" under "Account" through ObscuredPrefs. An unknown SKU is only
		// logged, so nothing is consumed or credited.
		switch (purchase.Sku) {
		case "5_lives_1200ft":


			OpenIAB.consumeProduct (purchase);


			{
				givePlayerFiveLives ();
				ObscuredPrefs.SetString ("Account", "VIP");

			}


			break;

		case "12_lives_2400ft":


			OpenIAB.consumeProduct (purchase);


			{
				givePlayer12Lives ();
				ObscuredPrefs.SetString ("Account", "VIP");
			}


			break;

		case "50_lives_10000ft":

			OpenIAB.consumeProduct (purchase);

			{	givePlayer50Lives ();
				ObscuredPrefs.SetString ("Account", "VIP");
			}

			break;

		case "150_lives_25000ft":

			OpenIAB.consumeProduct (purchase);

			{	givePlayer150Lives ();
				ObscuredPrefs.SetString ("Account", "VIP");
			}

			break;
		

		case "500_lives_1000000ft":


			OpenIAB.consumeProduct (purchase);

			{	givePlayer500Lives ();
				ObscuredPrefs.SetString ("Account", "VIP");
			}


			break;


		default:
			Debug.LogWarning ("Unknown SKU: " + purchase.Sku);
			break;
		}
		// Cleared for every SKU, unknown ones included, so the flag never stays set after a
		// reported success.
		processing_payment = false;
	}




	void OnPurchaseFailed(int errorCode, string error)
	{
		print ("Purchase failed: " + error);
		processing_payment = false;

	}

	void OnConsumePurchaseSucceeded(OnePF.Purchase purchase)
	{
		print("Consume purchase succeded: " + purchase.ToString());
		// Consumes started by the inventory query also land here, so the flag is cleared even when
		// no buy method set it.
		processing_payment = false;

	}

	void OnConsumePurchaseFailed(string error)
	{
		print("Consume purchase failed: " + error);
		processing_payment = false;

	}

	void OnTransactionRestored(string sku)
	{
		print("Transaction restored: " + sku);
	}

	void OnRestoreSucceeded()
	{
		print("Transactions restored successfully");
	}

	void OnRestoreFailed(string error)
	{
		print("Transaction restore failed: " + error);
	}



	public void givePlayerFiveLives(){
		// Credits locally before the network call, so the 5 lives and 1200 fame tokens stay even
		// if the profile request fails. The other givePlayer methods repeat this with 12/2400,
		// 50/10000, 150/25000 and 500/1000000.
		GameData.lives = GameData.lives + 5;
		GameData.fame_tokens = GameData.fame_tokens + 1200;




		// The analytics event is sent only from the success callback of the session's profile
		// request.
		HeroicLabs.session.Gamer( delegate( Gamer success ) {

			{
				String eventName="Buying Lives";
				Dictionary<string,object> parameters=new Dictionary<string,object>();

				// The event carries one parameter whose key is the whole sentence and whose value
				// is null; for nickname "Ace" the key is "Player Ace bought 5 lives pack."
				parameters.Add("Player "+GameData.nickname+" bought 5 lives pack.",null);


				UnityEngine.Analytics.Analytics.CustomEvent(eventName,parameters);

			}







		}, delegate( int status, string reason ) {




			// Codes of 500 and up are logged as errors and lower ones as warnings, so 503 gives an
			// error "503: reason" and 404 a warning.
			if (status >= 500) {
				Debug.LogError(status + ": " + reason);
			} else {
				Debug.LogWarning(status + ": " + reason);
			}
		});

	}





	public void givePlayer12Lives(){
		GameData.lives = GameData.lives + 12;
		GameData.fame_tokens = GameData.fame_tokens + 2400;



		HeroicLabs.session.Gamer( delegate( Gamer success ) {

			{
				String eventName="Buying Lives";
				Dictionary<string,object> parameters=new Dictionary<string,object>();

				parameters.Add("Player "+GameData.nickname+" bought 12 lives pack.",null);


				UnityEngine.Analytics.Analytics.CustomEvent(eventName,parameters);

			}




		}, delegate( int status, string reason ) {




			if (status >= 500) {
				Debug.LogError(status + ": " + reason);
			} else {
				Debug.LogWarning(status + ": " + reason);
			}
		});

	}




	public void givePlayer50Lives(){
		GameData.lives = GameData.lives + 50;
		GameData.fame_tokens = GameData.fame_tokens + 10000;

		HeroicLabs.session.Gamer( delegate( Gamer success ) {

			{
				String eventName="Buying Lives";
				Dictionary<string,object> parameters=new Dictionary<string,object>();

				parameters.Add("Player "+GameData.nickname+" bought 50 lives pack.",null);


				UnityEngine.Analytics.Analytics.CustomEvent(eventName,parameters);

			}




		}, delegate( int status, string reason ) {




			if (status >= 500) {
				Debug.LogError(status + ": " + reason);
			} else {
				Debug.LogWarning(status + ": " + reason);
			}
		});

	}

	public void givePlayer150Lives(){
		GameData.lives = GameData.lives + 150;
		GameData.fame_tokens = GameData.fame_tokens + 25000;





		HeroicLabs.session.Gamer( delegate( Gamer success ) {

			{
				String eventName="Buying Lives";
				Dictionary<string,object> parameters=new Dictionary<string,object>();

				parameters.Add("Player "+GameData.nickname+" bought 150 lives pack.",null);


				UnityEngine.Analytics.Analytics.CustomEvent(eventName,parameters);

			}




		}, delegate( int status, string reason ) {




			if (status >= 500) {
				Debug.LogError(status + ": " + reason);
			} else {
				Debug.LogWarning(status + ": " + reason);
			}
		});

	}

	public void givePlayer500Lives(){
		GameData.lives = GameData.lives + 500;
		GameData.fame_tokens = GameData.fame_tokens + 1000000;




		HeroicLabs.session.Gamer( delegate( Gamer success ) {

			{
				String eventName="Buying Lives";
				Dictionary<string,object> parameters=new Dictionary<string,object>();

				parameters.Add("Player "+GameData.nickname+" bought 500 lives pack.",null);


				UnityEngine.Analytics.Analytics.CustomEvent(eventName,parameters);

			}




		}, delegate( int status, string reason ) {




			if (status >= 500) {
				Debug.LogError(status + ": " + reason);
			} else {
				Debug.LogWarning(status + ": " + reason);
			}
		});

	}



	/// <summary>
	/// Static, so all IAP instances share one flag; it is true from a buy call until a purchase or
	/// consume callback arrives.
	/// </summary>
	public static bool processing_payment = false;




}
