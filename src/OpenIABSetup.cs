/*
 * Sets up OpenIAB in-app billing on Awake by building Options with the Google Play public key,
 * mapping five game SKUs to Google product IDs, turning off inventory checking, and setting full
 * verification and installer-first store search before passing the options to init.
 */
using UnityEngine;
using OnePF;

public class OpenIABSetup : MonoBehaviour {
 
    public const string google_play_store_key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    public const string apple_app_store_key = "YOUR_APP_STORE_KEY";
    public const string windows_store_key = "ME WANT KEY";
 
    void Awake()
    {
	    Options options = new Options();
 
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, google_play_store_key);

        // Each call maps a game-side SKU name to the Google Play product ID used for that store.
        OpenIAB.mapSku("5_lives_1200ft", OpenIAB_Android.STORE_GOOGLE, "iap1");
        OpenIAB.mapSku("12_lives_2400ft", OpenIAB_Android.STORE_GOOGLE, "iap2");
        OpenIAB.mapSku("50_lives_10000ft", OpenIAB_Android.STORE_GOOGLE, "iap3");
        OpenIAB.mapSku("150_lives_25000ft", OpenIAB_Android.STORE_GOOGLE, "iap4");
        OpenIAB.mapSku("500_lives_1000000ft", OpenIAB_Android.STORE_GOOGLE, "iap5");

        //Set checkInventory to false
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

   //Call the init method
        OpenIAB.init(options);
    }

}
