/*
 * Fetches the localization package from a login-exempt endpoint, caches it in ObscuredPrefs and
 * returns it through a callback, with a second entry point that serves only the cached copy. The
 * network path follows the same order as the game data fetch: reset the shared retry counter, wrap
 * the handler with Curry, send the current version, then on completion handle a null response,
 * status 426 and server errors before parsing. A clean reply with data is written under several
 * keys, while a clean reply without data falls back to the package read by
 * fetchLocalizationPackageFromPrefs.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class FetchLocalizationPackageAPI {
    public const string API_NAME = "FetchLocalizationPackageAPI";

    /// <summary>
    /// Shared by every localization request because it is static; each fetchLocalizationPackage
    /// call resets it and retryRequest advances it by reference.
    /// </summary>
    public static ObscuredInt retry_count;

    /// <summary>
    /// Captures call_back in a closure so BestHTTP's two-argument delegate can forward it to the
    /// three-argument handler.
    /// </summary>
    public static BestHTTP.OnRequestFinishedDelegate Curry(FetchLocalizationPackageRequestFinishedDelegate request_finished_function,
      FetchLocalizationPackageCallbackDelegate call_back) {
        return delegate(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) {
            request_finished_function(request, response, call_back);
        };
    }

    public static
    void
    fetchLocalizationPackage(
      ObscuredInt current_version,
      FetchLocalizationPackageCallbackDelegate call_back)
    {
        retry_count = 0;

        BestHTTP.OnRequestFinishedDelegate request_finished_function = Curry(
          fetchLocalizationPackage_RequestFinished,
          call_back
        );

        PlayerDatabaseUtils.LoginExemptHttpRequest request = new PlayerDatabaseUtils.LoginExemptHttpRequest(
          "/localization_package_manager/no_login/fetch_localization_package/",
          BestHTTP.HTTPMethods.Post,
          request_finished_function
        );
        // current_version is sent as its JsonUtility text.
        request.addField("version", JsonUtility.ToJson(current_version));

        request.send();
    }

    public static
    void
    fetchLocalizationPackage_Prefs(
      FetchLocalizationPackageCallbackDelegate call_back)
    {
        // Records the cache read under API_NAME before any callback, as the network path does with
        // onRequestFinished.
        PlayerDatabaseUtils.onRequestFinished_Prefs(
          API_NAME
        );

        LocalizationInformation.LocalizationPackage localization_package = fetchLocalizationPackageFromPrefs();
        // No stored "localization_package" key yields FIRST_GAME_DATA_LOAD_ERROR and a null
        // package.
        if (localization_package == null) {
            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.FIRST_GAME_DATA_LOAD_ERROR,
              new ObscuredString[] {},
              null
            );
            return;
        }

        call_back(
          new PlayerDatabaseUtils.ObscuredResponseError[] {},
          new ObscuredString[] {},
          localization_package
        );
    }

    private static
    void
    fetchLocalizationPackage_RequestFinished(
      BestHTTP.HTTPRequest request,
      BestHTTP.HTTPResponse response,
      FetchLocalizationPackageCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished(
          request,
          response,
          API_NAME
        );

        if (response == null) {
            // A true result from retryRequest ends this pass without calling call_back.
            if (PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) {
                return;
            }

            // When no retry is made this path reports FIRST_GAME_DATA_LOAD_ERROR, the same error
            // the cache-only path gives when nothing is stored.
            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.FIRST_GAME_DATA_LOAD_ERROR,
              new ObscuredString[] {},
              null
            );
            return;
        }

        // Status 426 (Upgrade Required) returns without calling call_back.
        if (response.StatusCode == 426) {
            return;
        }

        // Statuses at or above INTERNAL_SERVER_ERROR become SERVER_SIDE_ERROR; lower statuses
        // other than 426 are parsed as JSON.
        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR,
              new ObscuredString[] {},
              null
            );
            return;
        }

        FetchLocalizationPackageResponseObject response_object = JsonUtility.FromJson<FetchLocalizationPackageResponseObject>(
          response.DataAsText
        );
        LocalizationInformation.LocalizationPackage localization_package = response_object.data;

        // Prefs are written or read only when obscured_errors is empty; otherwise the parsed data
        // reaches the caller together with the errors.
        if (response_object.obscured_errors.Length == 0) {
            if (response_object.has_data) {
                Debug.Log("IT HAD LOCALIZATION DATAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
                // The version, the Russian text, the whole package and the downloaded flag are
                // stored here, under the keys "localization_version", "Russian",
                // "localization_package" and "has_downloaded_localization_package".
                ObscuredPrefs.SetInt("localization_version", (int) localization_package.version);
                ObscuredPrefs.SetString("Russian", localization_package.Russian);
                // This full JSON copy is the only key fetchLocalizationPackageFromPrefs reads
                // back.
                ObscuredPrefs.SetString("localization_package", JsonUtility.ToJson(localization_package));
                ObscuredPrefs.SetBool("has_downloaded_localization_package", true);
            } else {
                Debug.Log("IT DID NOT HAD LOCALIZATION DATAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
                // No new data means the cached package is current.
                localization_package = fetchLocalizationPackageFromPrefs();
            }
        }

        call_back(
          response_object.obscured_errors,
          response_object.obscured_actions,
          localization_package
        );
    }

    /// <summary>
    /// The null default given to GetString makes an absent key return null instead of being
    /// deserialized.
    /// </summary>
    private static LocalizationInformation.LocalizationPackage fetchLocalizationPackageFromPrefs() {
        ObscuredString localization_package_string = ObscuredPrefs.GetString(
          "localization_package",
          null
        );
        if (localization_package_string == null) {
            return null;
        }

        LocalizationInformation.LocalizationPackage result = JsonUtility.FromJson<LocalizationInformation.LocalizationPackage>(
          (string) localization_package_string
        );
        return result;
    }

    public delegate void FetchLocalizationPackageRequestFinishedDelegate(
      BestHTTP.HTTPRequest request,
      BestHTTP.HTTPResponse response,
      FetchLocalizationPackageCallbackDelegate call_back);

    /// <summary>
    /// The package is null on the failure paths and when no cached copy exists.
    /// </summary>
    public delegate void FetchLocalizationPackageCallbackDelegate(
      PlayerDatabaseUtils.ObscuredResponseError[] errors,
      ObscuredString[] actions,
      LocalizationInformation.LocalizationPackage localization_package);

    /// <summary>
    /// has_data decides whether the handler stores the received package or loads the cached one.
    /// </summary>
    [Serializable]
    private class FetchLocalizationPackageResponseObject : PlayerDatabaseUtils.ResponseObject {
        public LocalizationInformation.LocalizationPackage data;

        public ObscuredBool has_data;
    }
}
