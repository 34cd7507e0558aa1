/*
 * Downloads the full game definition package from a login-exempt server endpoint, caches it in
 * ObscuredPrefs and hands it back through a callback, with a second entry point that serves only
 * the cached copy. fetchAllGameData resets the shared retry counter, wraps the result handler with
 * Curry so the callback travels with the request, and sends the client's current version.
 * fetchAllGameData_RequestFinished sorts the outcome into server-down, server-error or parsed
 * reply, and on a clean reply either stores the fresh package or falls back to the cached one.
 * Both paths read the cache through fetchAllGameDataFromPrefs, so the "all_game_data" key is their
 * shared state.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class FetchGameDataPackageAPI {
    public const string API_NAME = "FetchGameDataPackageAPI";

    /// <summary>
    /// Static, so every request sent by this class shares one counter; each fetchAllGameData call
    /// resets it to zero, and retryRequest advances it by reference.
    /// </summary>
    public static ObscuredInt retry_count;

    /// <summary>
    /// Adapts the three-argument handler to BestHTTP's two-argument finished delegate by capturing
    /// call_back in a closure, so the callback reaches the handler when the response arrives.
    /// </summary>
    public static BestHTTP.OnRequestFinishedDelegate Curry(FetchGameDataPackageRequestFinishedDelegate request_finished_function,
      FetchGameDataPackageCallbackDelegate call_back) {
        return delegate(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) {
            request_finished_function(request, response, call_back);
        };
    }

    public static
    void
    fetchAllGameData(
      ObscuredInt current_version,
      FetchGameDataPackageCallbackDelegate call_back)
    {
        retry_count = 0;

        BestHTTP.OnRequestFinishedDelegate request_finished_function = Curry(
          fetchAllGameData_RequestFinished,
          call_back
        );

        PlayerDatabaseUtils.LoginExemptHttpRequest request = new PlayerDatabaseUtils.LoginExemptHttpRequest(
          "/game_data_package_manager/no_login/fetch_game_data_package/",
          BestHTTP.HTTPMethods.Post,
          request_finished_function
        );
        // current_version is sent as its JsonUtility text; the handler does not compare versions
        // itself and relies on the reply's has_data flag instead.
        request.addField("version", (string) JsonUtility.ToJson(current_version));

        request.send();
    }

    /// <summary>
    /// Serves the cached package without any request; onRequestFinished_Prefs is called under
    /// API_NAME before any callback, as onRequestFinished is on the network path.
    /// </summary>
    public static
    void
    fetchAllGameData_Prefs(
      FetchGameDataPackageCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished_Prefs(
          API_NAME
        );

        AllGameData all_game_data = fetchAllGameDataFromPrefs();
        // A null here means nothing was ever stored under "all_game_data", so the caller gets
        // FIRST_GAME_DATA_LOAD_ERROR and no data.
        if (all_game_data == null) {
            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.FIRST_GAME_DATA_LOAD_ERROR,
              new ObscuredString[] {},
              null
            );
            return;
        }
        // On success errors and actions are empty arrays rather than null, so callers can check
        // Length directly.
        call_back(
          new PlayerDatabaseUtils.ObscuredResponseError[] {},
          new ObscuredString[] {},
          all_game_data
        );
    }

    /// <summary>
    /// Checks run in a fixed order: shared bookkeeping, a null response, status 426, statuses of
    /// 500 and above, and only then JSON parsing, because the parse needs a response whose body has
    /// the expected shape.
    /// </summary>
    private static
    void
    fetchAllGameData_RequestFinished(
      BestHTTP.HTTPRequest request,
      BestHTTP.HTTPResponse response,
      FetchGameDataPackageCallbackDelegate call_back)
    {
        PlayerDatabaseUtils.onRequestFinished(
          request,
          response,
          API_NAME
        );

        if (response == null) {
            // When retryRequest returns true the handler returns without calling call_back, so the
            // caller is not notified on this pass.
            if (PlayerDatabaseUtils.retryRequest(request, API_NAME, ref retry_count)) {
                return;
            }

            // Once no retry is made, the caller gets SERVER_IS_DOWN and a null package.
            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.SERVER_IS_DOWN,
              new ObscuredString[] {},
              null
            );
            return;
        }

        // Status 426 (Upgrade Required) ends the handler without calling call_back.
        if (response.StatusCode == 426) {
            return;
        }

        // Any status at or above INTERNAL_SERVER_ERROR maps to SERVER_SIDE_ERROR; lower statuses,
        // including 4xx codes other than 426, go on to be parsed as JSON.
        if (response.StatusCode >= PlayerDatabaseUtils.StatusCodes.INTERNAL_SERVER_ERROR) {
            call_back(
              PlayerDatabaseUtils.ObscuredResponseError.SERVER_SIDE_ERROR,
              new ObscuredString[] {},
              null
            );
            return;
        }

        AllGameDataResponseObject response_object = JsonUtility.FromJson<AllGameDataResponseObject>(
          response.DataAsText
        );
        AllGameData all_game_data = response_object.data;

        // The cache is touched only when the server reported no errors; with errors, the
        // deserialized data is forwarded unchanged alongside them.
        if (response_object.obscured_errors.Length == 0) {
            if (response_object.has_data) {
                Debug.Log("IT HAD GAME DATAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
                // Stores the version, the whole package as JSON and a downloaded flag;
                // fetchAllGameDataFromPrefs later reads back only the "all_game_data" key.
                ObscuredPrefs.SetInt("game_data_version", (int) all_game_data.version);
                ObscuredPrefs.SetString("all_game_data", JsonUtility.ToJson(all_game_data));
                ObscuredPrefs.SetBool("has_downloaded_game_data_package", true);
            } else {
                Debug.Log("IT DID NOT HAD GAME DATAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
                // With no errors and no data the cached package replaces the reply's data, and it
                // is null if nothing has been cached yet.
                all_game_data = fetchAllGameDataFromPrefs();
            }
        }

        call_back(
          response_object.obscured_errors,
          response_object.obscured_actions,
          all_game_data
        );
    }

    /// <summary>
    /// Passing null as the GetString default makes an absent key return null here instead of
    /// reaching the deserializer.
    /// </summary>
    private static AllGameData fetchAllGameDataFromPrefs() {
        ObscuredString all_game_data_string = ObscuredPrefs.GetString(
          "all_game_data",
          null
        );
        if (all_game_data_string == null) {
            return null;
        }

        AllGameData result = JsonUtility.FromJson<AllGameData>(
          (string) all_game_data_string
        );
        return result;
    }

    public delegate void FetchGameDataPackageRequestFinishedDelegate(
      BestHTTP.HTTPRequest request,
      BestHTTP.HTTPResponse response,
      FetchGameDataPackageCallbackDelegate call_back);

    /// <summary>
    /// The package argument is null on the server-down and server-error paths and when the cache is
    /// empty.
    /// </summary>
    public delegate void FetchGameDataPackageCallbackDelegate(
      PlayerDatabaseUtils.ObscuredResponseError[] errors,
      ObscuredString[] actions,
      AllGameData all_game_data);

    /// <summary>
    /// Shape of the JSON reply; obscured_errors and obscured_actions come from the base
    /// ResponseObject, and has_data says whether data holds a package.
    /// </summary>
    [Serializable]
    public class AllGameDataResponseObject : PlayerDatabaseUtils.ResponseObject {
        public AllGameData data;

        public ObscuredBool has_data;
    }

    /// <summary>
    /// Serializable so JsonUtility can read it from the reply and write it back to ObscuredPrefs;
    /// version is the value stored as "game_data_version".
    /// </summary>
    [Serializable]
    public class AllGameData {
        public ObscuredInt version;

        public MessageOfTheDayInformation.AdData ad_data;

        public AchievementInventory.AchievementDefinition[] achievement_definitions;

        public System.Collections.Generic.List<AugmentInventory.AugmentDefinition> augment_definitions;

        public System.Collections.Generic.List<AugmentInventory.AugmentTypeDefinition> augment_type_definitions;

        public System.Collections.Generic.List<BreakableInventory.BreakableDefinition> breakable_definitions;

        public System.Collections.Generic.List<BulletTrailInventory.BulletTrailDefinition> bullet_trail_definitions;

        public System.Collections.Generic.List<CharacterInventory.CharacterDefinition> character_definitions;

        public System.Collections.Generic.List<ObscuredInt> experience_requirement_definitions;

        public System.Collections.Generic.List<FashionItemInventory.FashionItemDefinition> fashion_item_definitions;

        public System.Collections.Generic.List<GiftInventory.GiftDefinition> gift_definitions;

        public System.Collections.Generic.List<LanguageInformation.LanguageDefinition> language_definitions;

        public System.Collections.Generic.List<MinigameInventory.MinigameDefinition> minigame_definitions;

        public System.Collections.Generic.List<SceneInventory.SceneDefinition> scene_definitions;

        public System.Collections.Generic.List<SceneInventory.ScenePoolDefinition> scene_pool_definitions;

        public System.Collections.Generic.List<SkillInventory.SkillDefinition> skill_definitions;

        public System.Collections.Generic.List<StatisticInventory.StatisticDefinition> statistic_definitions;

        public System.Collections.Generic.List<SurvivalDifficultyModifierInformation.SurvivalDifficultyModifierDefinition> survival_difficulty_modifier_definitions;

        public System.Collections.Generic.List<WeaponInventory.WeaponDefinition> weapon_definitions;
    }
}
