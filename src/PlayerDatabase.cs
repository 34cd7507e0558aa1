/*
 * Routes account, game-data and device-settings work either to separate network API classes or to
 * local preference storage. The account calls forward to their API classes. The fetch and save
 * calls switch to the local prefs variant when Account.is_guest is set, and saving also does so
 * when a local save is requested. getAllAccountData gathers one snapshot from many static
 * inventories and managers, so a save reflects whatever state those hold at the moment it is
 * called. Settings and viewed message ids are each stored under their own PrefManager key, wrapped
 * in a one-field JSON node whose field name matches the key. The readers fall back to fixed
 * defaults when a key is absent.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

//ALL ACCOUNT CREATION

public static class PlayerDatabase
{

	/// <summary>
	/// Pass-through only: CreateAccountAPI builds the request and later invokes call_back with the
	/// result.
	/// </summary>
	public static void createAccount(ObscuredString first_name, ObscuredString last_name, ObscuredString username, ObscuredString email, ObscuredString password, CreateAccountAPI.CreateAccountCallbackDelegate call_back)
	{

		CreateAccountAPI.createAccount(first_name, last_name, username, email, password, call_back);
	}

	/// <summary>
	/// Reads the last logged-in username and its token from the "general_data" prefs group,
	/// treating a missing username as a guest. It also writes Account.username as a side effect.
	/// </summary>
	public static Account.InitialAccountData getInitialAccountData()
	{

		// Reports a finished local request under this name before any prefs are read;
		// getDeviceSettings, saveOptions and saveAudioSettings open the same way.
		PlayerDatabaseUtils.onRequestFinished_Prefs("GetInitialAccountDataAPI");


		Account.InitialAccountData initial_account_data = new Account.InitialAccountData();


		JSONNode json_node = PrefManager.getObjectFromPrefs("current_logged_in_username", "general_data");
		if (json_node == null)
		{
			initial_account_data.initial_username = "Guest";
		}

		else
		{
			initial_account_data.initial_username = json_node["current_logged_in_username"].Value;
		}

		// Account.username is set here, so code running after this sees the stored name even
		// before any login call.
		Account.username = initial_account_data.initial_username;
		Debug.Log("Current logged in username = \"" + initial_account_data.initial_username + "\"");



		// Guest status comes from comparing the name text, so a stored username spelled exactly
		// "Guest" is also treated as a guest and gets no token.
		if (initial_account_data.initial_username == "Guest")
		{
			initial_account_data.initial_is_guest = true;
			initial_account_data.initial_user_token = null;
		}

		else
		{
			initial_account_data.initial_is_guest = false;



			json_node = PrefManager.getObjectFromPrefs("user_token", "general_data");


			// The token stays null both when the prefs entry is missing and when the entry lacks a
			// user_token field.
			if (json_node == null)
			{
				initial_account_data.initial_user_token = null;
			}

			else if (json_node["user_token"] == null)
			{
				initial_account_data.initial_user_token = null;
			}

			else
			{
				initial_account_data.initial_user_token = json_node["user_token"].Value;
			}
		}
		// ReferenceEquals only tests for null, so an empty token string still logs as present.
		Debug.Log("User token present = " + !ReferenceEquals(initial_account_data.initial_user_token, null));




		return initial_account_data;
	}

	/// <summary>
	/// Pass-through to LoginAPI, which reports the outcome through call_back.
	/// </summary>
	public static void login(ObscuredString username, ObscuredString password, LoginAPI.LoginCallbackDelegate call_back)
	{
		LoginAPI.login(username, password, call_back);
	}

	public static void logout(LogoutAPI.LogoutCallbackDelegate call_back)
	{
		// A guest has no token to end, so logout throws instead of calling the server; callers
		// must check Account.is_guest first.
		if (Account.is_guest)
		{
			throw new NotImplementedError("User token is empty and we are trying to logout");
		}
		else
		{
			LogoutAPI.logout(call_back);
		}
	}

	public static void fetchAllAccountData(FetchAllAccountDataAPI.FetchAllAccountDataCallbackDelegate call_back)
	{
		// Guests load their data from local prefs, and signed-in users load from the server; both
		// paths report through the same call_back.
		if (Account.is_guest)
		{
			FetchAllAccountDataAPI.fetchAllAccountData_Prefs(call_back);
		}
		else
		{
			FetchAllAccountDataAPI.fetchAllAccountData(call_back);
		}
	}

	public static void saveAllAccountData(SaveAllAccountDataAPI.SaveAllAccountDataCallbackDelegate call_back)
	{
		// The default overload saves to the server unless the account is a guest.
		saveAllAccountData(call_back, false);
	}

	public static void saveAllAccountData(SaveAllAccountDataAPI.SaveAllAccountDataCallbackDelegate call_back, ObscuredBool should_save_locally)
	{
		// The snapshot is built once before branching, so the local and remote saves receive
		// identical data, including the session end time stamped inside getAllAccountData.
		SaveAllAccountDataAPI.AllAccountData all_account_data = getAllAccountData();
		// The whole snapshot is serialized with JsonUtility and logged on every save.
		SuperLogger.Log(JsonUtility.ToJson(all_account_data));

		//if it is a Guest account or if we just want to save all the account data locally
		if (Account.is_guest || should_save_locally)
		{
			SaveAllAccountDataAPI.saveAllAccountData_Prefs(all_account_data, call_back);
		}

		else
		{
			SaveAllAccountDataAPI.saveAllAccountData(all_account_data, call_back);
		}
	}

	public static void sendForgotPasswordEmail(ObscuredString username, SendForgotPasswordEmailAPI.SendForgotPasswordEmailCallbackDelegate call_back)
	{
		SendForgotPasswordEmailAPI.sendForgotPasswordEmail(username, call_back);
	}

	public static void sendForgotUsernameEmail(ObscuredString email, SendForgotUsernameEmailAPI.SendForgotUsernameEmailCallbackDelegate call_back)
	{
		SendForgotUsernameEmailAPI.sendForgotUsernameEmail(email, call_back);
	}

	public static void changeUsername(ObscuredString old_username, ObscuredString new_username, ObscuredString password, ChangeUsernameAPI.ChangeUsernameCallbackDelegate call_back)
	{
		ChangeUsernameAPI.changeUsername(old_username, new_username, password, call_back);
	}

	public static void verifyAuthentication(VerifyAuthenticationAPI.VerifyAuthenticationCallbackDelegate call_back)
	{
		VerifyAuthenticationAPI.verifyAuthentication(call_back);
	}

	/// <summary>
	/// Copies the current live static state into a new save payload. Dictionary-backed inventories
	/// contribute their values through ToList, which creates new lists. The augment stacks and the
	/// play session fields are assigned directly, without a ToList copy.
	/// </summary>
	public static SaveAllAccountDataAPI.AllAccountData getAllAccountData()
	{
		SaveAllAccountDataAPI.AllAccountData all_account_data = new SaveAllAccountDataAPI.AllAccountData();

		// This stamps the current session's end time each time a snapshot is built, so repeated
		// saves keep moving it forward. It changes StatisticRecorder state even when the caller
		// only wants the data.
		StatisticRecorder.play_session_stat.end_datetime = (ALTARIODateTime)System.DateTime.UtcNow;

		all_account_data.username = Account.username;
		all_account_data.account_type = Account.account_type;
		all_account_data.current_character_name = CharacterInventory.current_owned_character.name;
		all_account_data.current_weapon_name = WeaponInventory.current_owned_weapon.name;
		// With no equipped fashion item or bullet trail, a null name is saved in place of a name.
		all_account_data.current_fashion_item_name = (FashionItemInventory.current_owned_fashion_item == null ? null : FashionItemInventory.current_owned_fashion_item.name);
        all_account_data.current_bullet_trail_name = (BulletTrailInventory.current_owned_bullet_trail == null ? null : BulletTrailInventory.current_owned_bullet_trail.name);
		all_account_data.fame_tokens = Account.fame_tokens;
		all_account_data.deul_tokens = Account.deul_tokens;
		all_account_data.extra_lives = Account.extra_lives;
		all_account_data.loot_crates = Account.loot_crates;
		all_account_data.loot_crate_points = ExperienceManager.current_loot_crate_points;

		all_account_data.player_level = ExperienceManager.player_level;
		all_account_data.current_experience = ExperienceManager.current_experience_toward_leveling;
		all_account_data.total_experience = ExperienceManager.total_account_experience;

		all_account_data.unlocked_augment_types = AugmentInventory.unlocked_augment_types.Values.ToList();
		all_account_data.unlocked_bullet_trails = BulletTrailInventory.unlocked_bullet_trails.Values.ToList();
		all_account_data.unlocked_characters = CharacterInventory.unlocked_characters.Values.ToList();
		all_account_data.unlocked_fashion_items = FashionItemInventory.unlocked_fashion_items.Values.ToList();
		all_account_data.unlocked_minigames = MinigameInventory.unlocked_minigames.Values.ToList();
		all_account_data.unlocked_scenes = SceneInventory.unlocked_scenes.Values.ToList();
		all_account_data.unlocked_weapons = WeaponInventory.unlocked_weapons.Values.ToList();

		all_account_data.owned_achievements = AchievementInventory.owned_achievements.Values.ToList();
		all_account_data.equipped_owned_augment_stacks = AugmentInventory.equipped_owned_augment_stacks;
		all_account_data.unequipped_owned_augment_stacks = AugmentInventory.unequipped_owned_augment_stacks;
		all_account_data.owned_breakables = BreakableInventory.owned_breakables.Values.ToList();
		all_account_data.owned_bullet_trails = BulletTrailInventory.owned_bullet_trails.Values.ToList();
		all_account_data.owned_characters = CharacterInventory.owned_characters.Values.ToList();
		all_account_data.owned_fashion_items = FashionItemInventory.owned_fashion_items.Values.ToList();
		all_account_data.owned_gifts = GiftInventory.owned_gifts.Values.ToList();
		all_account_data.owned_minigames = MinigameInventory.owned_minigames.Values.ToList();
		all_account_data.owned_scenes = SceneInventory.owned_scenes.Values.ToList();
		all_account_data.owned_skills = SkillInventory.owned_skills.Values.ToList();
		all_account_data.owned_datetime_statistics = StatisticInventory.owned_datetime_statistics.Values.ToList();
		all_account_data.owned_float_statistics = StatisticInventory.owned_float_statistics.Values.ToList();
		all_account_data.owned_integer_statistics = StatisticInventory.owned_integer_statistics.Values.ToList();
		all_account_data.owned_string_statistics = StatisticInventory.owned_string_statistics.Values.ToList();
		all_account_data.owned_weapons = WeaponInventory.owned_weapons.Values.ToList();


		all_account_data.play_session_stats = StatisticRecorder.play_session_stats;
		all_account_data.play_session_stat = StatisticRecorder.play_session_stat;

		return all_account_data;
	}

	//GAME DATA

	public static void fetchAllGameData(FetchGameDataPackageAPI.FetchGameDataPackageCallbackDelegate call_back)
	{
		// In offline mode the local copy is used, and the stored version number is never read.
		if (DeviceData.should_use_offline_game_data)
		{
			FetchGameDataPackageAPI.fetchAllGameData_Prefs(call_back);
			return;
		}

		// The version defaults to 0 when none has been stored, and it is sent along with the
		// request.
		ObscuredInt version =	ObscuredPrefs.GetInt("game_data_version", 0);

		FetchGameDataPackageAPI.fetchAllGameData(version, call_back);
	}

	public static void fetchLocalizationPackage(FetchLocalizationPackageAPI.FetchLocalizationPackageCallbackDelegate call_back)
	{
		if (DeviceData.should_use_offline_game_data)
		{
			FetchLocalizationPackageAPI.fetchLocalizationPackage_Prefs(call_back);
			return;
		}

		// Same pattern as game data, but with its own stored version key.
		ObscuredInt version = ObscuredPrefs.GetInt("localization_version", 0);

		FetchLocalizationPackageAPI.fetchLocalizationPackage(version, call_back);
	}

	public static void fetchMessageOfTheDayDefinitions(ObscuredInt number_of_messages_to_return, ObscuredString language_name, FetchMessageOfTheDayDefinitionsAPI.FetchMessageOfTheDayDefinitionsCallbackDelegate call_back)
	{
		if (DeviceData.should_use_offline_game_data)
		{
			// Offline mode answers at once, inside this call, with OFFLINE_ERROR, an empty message
			// array and two nulls. The callback therefore runs before this method returns.
			call_back(PlayerDatabaseUtils.ObscuredResponseError.OFFLINE_ERROR, new ObscuredString[] { }, null, null);
			return;
		}

		FetchMessageOfTheDayDefinitionsAPI.fetchMessageOfTheDayDefinitions(number_of_messages_to_return, language_name, call_back);
	}

	//DEVICE DATA
	public static DeviceData.DeviceSettings getDeviceSettings()
	{
		// Each setting is read independently. A missing key yields that setting's default, and a
		// present key is parsed from the field named like the key. The keys match the ones written
		// by saveOptions and saveAudioSettings.
		PlayerDatabaseUtils.onRequestFinished_Prefs("GetDeviceSettings");


		DeviceData.DeviceSettings device_settings = new DeviceData.DeviceSettings();

		JSONNode json_node = PrefManager.getObjectFromPrefs("language_setting", "general_data");
		if (json_node == null)
		{
			// The first-run language follows the system language only for Russian and Portuguese,
			// and only if that language file exists. For example, a Russian system without a
			// Russian file gets "US English", and a German system always gets "US English".
			switch (Application.systemLanguage)
			{
				case (SystemLanguage.Russian):
					if (Localizer.languageFileExists("Russian"))
					{
						device_settings.initial_language_setting = "Russian";
					}
					else
					{
						device_settings.initial_language_setting = "US English";
					}
					break;
				case (SystemLanguage.Portuguese):
					if (Localizer.languageFileExists("Portuguese"))
					{
						device_settings.initial_language_setting = "Portuguese";
					}
					else
					{
						device_settings.initial_language_setting = "US English";
					}
					break;
				default:
					device_settings.initial_language_setting = "US English";
					break;
			}
		}

		else
		{
			device_settings.initial_language_setting = json_node["language_setting"].Value;
		}



		json_node = PrefManager.getObjectFromPrefs("physics_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_physics_setting = 0.015f;
		}

		else
		{
			device_settings.initial_physics_setting = json_node["physics_setting"].AsFloat;
		}



		json_node = PrefManager.getObjectFromPrefs("quality_setting", "general_data");
		if (json_node == null)
		{
			// With no saved quality, the engine's current quality level is kept as the initial
			// setting.
			device_settings.initial_quality_setting = QualitySettings.GetQualityLevel();
		}

		else
		{
			device_settings.initial_quality_setting = json_node["quality_setting"].AsInt;
		}
        
        

		json_node = PrefManager.getObjectFromPrefs("gore_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_gore_setting = "Insane";
		}

		else
		{
			device_settings.initial_gore_setting = json_node["gore_setting"].Value;
		}



		json_node = PrefManager.getObjectFromPrefs("master_volume_setting", "general_data");
		if (json_node == null)
		{
			// Each of the five volume channels defaults to full volume (1.0) when it has never
			// been saved.
			device_settings.initial_master_volume = 1.0f;
		}

		else
		{
			device_settings.initial_master_volume = json_node["master_volume_setting"].AsFloat;
		}

		json_node = PrefManager.getObjectFromPrefs("music_volume_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_music_volume = 1.0f;
		}

		else
		{
			device_settings.initial_music_volume = json_node["music_volume_setting"].AsFloat;
		}

		json_node = PrefManager.getObjectFromPrefs("sound_effects_volume_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_sound_volume = 1.0f;
		}

		else
		{
			device_settings.initial_sound_volume = json_node["sound_effects_volume_setting"].AsFloat;
		}

		json_node = PrefManager.getObjectFromPrefs("voice_volume_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_voice_volume = 1.0f;
		}

		else
		{
			device_settings.initial_voice_volume = json_node["voice_volume_setting"].AsFloat;
		}

		json_node = PrefManager.getObjectFromPrefs("ambient_volume_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_ambient_volume = 1.0f;
		}

		else
		{
			device_settings.initial_ambient_volume = json_node["ambient_volume_setting"].AsFloat;
		}



		json_node = PrefManager.getObjectFromPrefs("chatter_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_chatter_setting = "Common";
		}

		else
		{
			device_settings.initial_chatter_setting = json_node["chatter_setting"].Value;
		}



		json_node = PrefManager.getObjectFromPrefs("next_round_setting", "general_data");
		if (json_node == null)
		{
			device_settings.initial_auto_advance = false;
		}

		else
		{
			// saveOptions stores this flag as text. Convert.ToBoolean accepts only "True" or
			// "False" (case-insensitive) and throws FormatException on any other text.
			device_settings.initial_auto_advance = Convert.ToBoolean(json_node["next_round_setting"].Value);
		}
		



		return device_settings;
	}

	//MESSAGE OF THE DAY

	public static List<int> getViewedMessageOfTheDayIds()
	{
		// Viewed ids live in their own "message_of_the_day_data" group, separate from the
		// settings.
		JSONNode json_node = PrefManager.getObjectFromPrefs("viewed_message_of_the_days", "message_of_the_day_data");

		MessageOfTheDayInformation.MessageOfTheDayListWrapper message_of_the_day_list_wrapper;

		// A missing entry yields a new empty list. Otherwise the stored node is turned back into
		// JSON text and parsed by JsonUtility into the wrapper.
		if (json_node == null)
		{
			message_of_the_day_list_wrapper = new MessageOfTheDayInformation.MessageOfTheDayListWrapper();

			message_of_the_day_list_wrapper.message_of_day_ids = new List<int>();
		}

		else
		{
			message_of_the_day_list_wrapper = JsonUtility.FromJson<MessageOfTheDayInformation.MessageOfTheDayListWrapper>(json_node.ToString());
		}
		return message_of_the_day_list_wrapper.message_of_day_ids;
	}

	//RECORDING

	public static ObscuredBool getRecordingSetting()
	{
		// Recording is always reported as off; no stored value is consulted.
		return false;
	}

	//GORE
	
	public static ObscuredString[] getGoreSettings()
	{
        // These are the fixed gore choices; getDeviceSettings falls back to "Insane" from this
        // list.
        return new ObscuredString[] { "Insane", "Baby Mode" };
    }

	//CHATTER
	public static ObscuredString[] getChatterSettings()
	{
		// These are the fixed chatter choices; getDeviceSettings falls back to "Common" from this
		// list.
		return new ObscuredString[] { "None", "Rare", "Common", "Incessant" };
	}

	//OPTIONS

	//save the viewed ids
	public static void saveViewedMessageOfTheDayIds(List<MessageOfTheDayInformation.MessageOfTheDayDefinition> message_of_the_days)
	{
		//get the list of all the viewed motd ids
		JSONNode json_node = PrefManager.getObjectFromPrefs("viewed_message_of_the_days", "message_of_the_day_data");

		// Loads the stored ids, or starts an empty list, then merges in the ids of the given
		// messages and writes the result back.
		MessageOfTheDayInformation.MessageOfTheDayListWrapper message_of_the_day_list_wrapper;

		if (json_node == null)
		{
			message_of_the_day_list_wrapper = new MessageOfTheDayInformation.MessageOfTheDayListWrapper();

			message_of_the_day_list_wrapper.message_of_day_ids = new List<int>();
		}

		else
		{
			message_of_the_day_list_wrapper = JsonUtility.FromJson<MessageOfTheDayInformation.MessageOfTheDayListWrapper>(json_node.ToString());
		}




		// New ids are appended only when absent, keeping the stored order. For example, stored [3,
		// 5] merged with messages 5 and 7 becomes [3, 5, 7]. An empty input list rewrites the
		// stored list unchanged.
		foreach (MessageOfTheDayInformation.MessageOfTheDayDefinition message_of_the_day in message_of_the_days)
		{

			if (!message_of_the_day_list_wrapper.message_of_day_ids.Contains(message_of_the_day.id))
			{
				message_of_the_day_list_wrapper.message_of_day_ids.Add(message_of_the_day.id);
			}
		}

		// The wrapper goes through JsonUtility text and is then parsed by SimpleJSON, because
		// PrefManager stores JSONNode values.
		JSONNode new_json_node = JSON.Parse(JsonUtility.ToJson(message_of_the_day_list_wrapper));

		PrefManager.saveObjectToPrefs("viewed_message_of_the_days", new_json_node, "message_of_the_day_data");
		Debug.Log(json_node);
	}

	public static void saveOptions(ObscuredString language_name, ObscuredFloat physics_setting, ObscuredInt quality_setting, ObscuredString gore_setting, ObscuredString chatter_setting, ObscuredBool recording_enabled, ObscuredBool next_round_auto)
	{
		// Each option is written under its own key in "general_data", matching the keys
		// getDeviceSettings reads, so saved values are picked up on the next load.
		PlayerDatabaseUtils.onRequestFinished_Prefs("SaveOptionsAPI");


		JSONNode json_node = PrefManager.createSimpleJSONNode("language_setting", language_name);
		PrefManager.saveObjectToPrefs("language_setting", json_node, "general_data");
		Debug.Log(json_node);



		json_node = PrefManager.createSimpleJSONNode("physics_setting", physics_setting);
		PrefManager.saveObjectToPrefs("physics_setting", json_node, "general_data");
		Debug.Log(json_node);





		json_node = PrefManager.createSimpleJSONNode("quality_setting", quality_setting);
		PrefManager.saveObjectToPrefs("quality_setting", json_node, "general_data");
		Debug.Log(json_node);



		json_node = PrefManager.createSimpleJSONNode("gore_setting", gore_setting);
		PrefManager.saveObjectToPrefs("gore_setting", json_node, "general_data");



		json_node = PrefManager.createSimpleJSONNode("chatter_setting", chatter_setting);
		PrefManager.saveObjectToPrefs("chatter_setting", json_node, "general_data");



		// The flag is stored as a string because getDeviceSettings parses it back with
		// Convert.ToBoolean.
		json_node = PrefManager.createSimpleJSONNode("next_round_setting", Convert.ToString(next_round_auto));
		PrefManager.saveObjectToPrefs("next_round_setting", json_node, "general_data");
		Debug.Log(json_node);
	}

	public static void saveAudioSettings(ObscuredFloat master_volume, ObscuredFloat music_volume, ObscuredFloat sound_effects_volume, ObscuredFloat ambient_volume, ObscuredFloat voice_volume)
	{
		// Each volume is written separately under the key getDeviceSettings reads for that
		// channel, so the five volumes round-trip independently.
		PlayerDatabaseUtils.onRequestFinished_Prefs("SaveAudioSettingsAPI");


		JSONNode json_node = PrefManager.createSimpleJSONNode("master_volume_setting", master_volume);
		PrefManager.saveObjectToPrefs("master_volume_setting", json_node, "general_data");
		Debug.Log(json_node);



		json_node = PrefManager.createSimpleJSONNode("music_volume_setting", music_volume);
		PrefManager.saveObjectToPrefs("music_volume_setting", json_node, "general_data");
		Debug.Log(json_node);



		json_node = PrefManager.createSimpleJSONNode("sound_effects_volume_setting", sound_effects_volume);
		PrefManager.saveObjectToPrefs("sound_effects_volume_setting", json_node, "general_data");
		Debug.Log(json_node);



		json_node = PrefManager.createSimpleJSONNode("ambient_volume_setting", ambient_volume);
		PrefManager.saveObjectToPrefs("ambient_volume_setting", json_node, "general_data");
		Debug.Log(json_node);



		json_node = PrefManager.createSimpleJSONNode("voice_volume_setting", voice_volume);
		PrefManager.saveObjectToPrefs("voice_volume_setting", json_node, "general_data");
		Debug.Log(json_node);
	}
}
