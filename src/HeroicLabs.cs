/*
 * Syncs the game's saved state with a GameUp online storage service. At startup it pings the
 * service, restores or creates a session, and records whether the service is reachable.
 * CompareTimestampsAndSaveOrLoadData reads the stored "Stamp" record and picks a direction.
 * SaveEverything flattens the static GameData fields into a string dictionary under "DEUL", and
 * LoadEverything reads that record back, parsing numbers and copying strings into GameData.
 * Start's ping and login must finish before either sync path is used, because both depend on the
 * static session and flags; each coroutine shows a menu overlay and polls once per second until
 * its success callback raises a completion flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameUp;
using System;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Nearly all state is static, so the callbacks of this one instance update values that any other
/// script can read through the class.
/// </summary>
public class HeroicLabs : MonoBehaviour {

	/// <summary>
	/// Leaderboard identifiers are kept as ObscuredString values from the anti-cheat library rather
	/// than as plain strings.
	/// </summary>
	public readonly static ObscuredString lifetime_leaderboard = "LIFETIME_LEADERBOARD_ID";
	public readonly static ObscuredString monthly_leaderboard = "MONTHLY_LEADERBOARD_ID";
	public readonly static ObscuredString waves_leaderboard = "WAVES_LEADERBOARD_ID";
	/// <summary>
	/// Both branches of Start's ping set this, so it means an answer arrived, not that it was
	/// positive. online becomes true only after a successful ping, and both sync coroutines skip
	/// all work while it is false.
	/// </summary>
	public static ObscuredBool tried_to_connect;
	public static ObscuredBool online;
	/// <summary>
	/// Restored from ObscuredPrefs in Awake or created by anonymous login in Start.
	/// CompareTimestampsAndSaveOrLoadData and the coroutines dereference it with no null check, so
	/// they must run after one of those has set it.
	/// </summary>
	public static SessionClient session;
	public static ObscuredString player_nickname;
	/// <summary>
	/// Only the storage success callbacks raise these completion flags, and nothing here clears
	/// them. The coroutines poll them, so once a flag is true a later call's wait loop ends at its
	/// first check.
	/// </summary>
	public static ObscuredBool saved_game_data_to_online_storage;
	public static ObscuredBool loaded_game_data_from_online_storage;

	private void Awake () {

		// Keeps this object, and with it its running coroutines and pending callbacks, alive
		// across scene loads.
		DontDestroyOnLoad(gameObject);

		Client.ApiKey = "YOUR_API_KEY";

		// Unity runs Awake before Start, so a session deserialized here is found and pinged in
		// Start instead of logging in again. An empty stored string means no session was saved.
		if (ObscuredPrefs.GetString("Session") != string.Empty) { 
			session = SessionClient.Deserialize(ObscuredPrefs.GetString("Session"));
		}
	}
	
	private void Start () {
		
		// Every later step of this method runs only inside the ping's success callback, so no
		// login is attempted when the server cannot be reached.
		Client.Ping(
			success:  delegate () {
				print("Connected to Heroic Labs.");
				tried_to_connect = true;
				online = true;
				if (session != null) { 
					// A restored session is only checked here, not replaced. If its ping fails,
					// session keeps the old value.
					session.Ping(
						success: delegate() { print("Successfully continued previous session."); },
						error: delegate 	(int status, string reason) { print("Can't continue previous session."); }
					);
				}
				else {
					// Anonymous login is keyed by the device identifier. The new session is
					// serialized into ObscuredPrefs so that the next Awake can restore it.
					Client.LoginAnonymous(GameData.device_uid, 
						success: delegate (SessionClient new_guest_session) {
							print("No previous session found, new session has been created, logged in as guest.");
							session = new_guest_session;
							ObscuredPrefs.SetString("Session", session.Serialize());
						}, 
						error: delegate (int status, string reason) {
							// Status 500 and above is logged as an error and lower codes as a
							// warning. The same split repeats in every error callback in this
							// class.
							if (status >= 500) { Debug.LogError(status + ": " + reason); }
							else { 
								Debug.LogWarning (status + ": " + reason); 
							}
						} 
					);
				}
			}, error: delegate (int status, string reason) {
				print("Can't connect to Heroic Labs servers.");
				// Marks the attempt finished but sets online to false, which makes both sync
				// coroutines do nothing.
				tried_to_connect = true;
				online = false;
				if (status >= 500) { Debug.LogError(status + ": " + reason); }
				else { Debug.LogWarning (status + ": " + reason); }
			}
		);
	}

	/// <summary>
	/// Decides whether local data or online data is newer, then starts the matching coroutine. It
	/// needs a non-null session, so call it only after Start has restored or created one.
	/// </summary>
	public void CompareTimestampsAndSaveOrLoadData () {

		session.StorageGet("Stamp",
		  	success: delegate (IDictionary<string, string> success) {
				string playfab_time_string;
				// A missing Time key leaves the string null, and TryParse on null or non-numeric
				// text leaves the long at 0.
				success.TryGetValue( "Time", out playfab_time_string );
				long playfab_time_long;
				long.TryParse (playfab_time_string, out playfab_time_long);
				long device_time_long;
				long.TryParse (GameData.timestamp, out device_time_long);
				// A tie saves. Example: with no online stamp the online value is 0, which is at
				// most any positive local stamp, so SaveEverything runs. If GameData.timestamp
				// does not parse, local becomes 0 and any positive online stamp loads instead.
				if (playfab_time_long <= device_time_long) {
					print ("<color=red>SAVING</color> Online storage timestamp: " + playfab_time_long + " Local timestamp: " + device_time_long);
					StartCoroutine (SaveEverything ());
				}
				else {
					print ("<color=red>LOADING</color> Online storage timestamp: " + playfab_time_long + " Local timestamp: " + device_time_long);
					StartCoroutine (LoadEverything ());
				}
			}, 
			error: delegate (int status, string reason) {
				if (status >= 500) { Debug.LogError(status + ": " + reason); }
				else { Debug.LogWarning (status + ": " + reason); }
			}
		);
	}

	/// <summary>
	/// Uploads local state. It writes a fresh Stamp, builds the DEUL dictionary and then waits
	/// until the DEUL upload succeeds. When online is false it ends at once without doing anything.
	/// </summary>
	public IEnumerator SaveEverything () {

		if (online) {

			// Requires an active object named MenuInterface; GameObject.Find returns null
			// otherwise and SendMessage would throw.
			GameObject.Find ("MenuInterface").SendMessage ("ShowSavingLoadingState", "SAVING");

			//Creates new online storage object.
			Dictionary<string, string> timestamp = new Dictionary<string,string>();
			// The format gives 18 digits, year first, so a later time reads as a larger number and
			// still fits in a long, which is how CompareTimestampsAndSaveOrLoadData parses it. The
			// Stamp put and the DEUL put are started without either waiting for the other.
			timestamp.Add("Time", DateTime.UtcNow.ToString("yyyyMMddHHmmssffff"));
			session.StoragePut("Stamp", timestamp,
			    success: delegate () {
			    },
			    error: delegate 	(int status, string reason) {
					if (status >= 500) { Debug.LogError(status + ": " + reason); }
					else { Debug.LogWarning (status + ": " + reason); }
				}
			);

			// Every value is stored as a string. Numbers go through ToString and LoadEverything
			// parses them back with TryParse, so a key renamed here must be renamed there too.
			Dictionary<string, string> game_data_string = new Dictionary<string,string>();
			// Dictionary.Add throws on a duplicate key. The catch only prints the exception, and
			// the dictionary built so far is still uploaded below.
			try {
				
				game_data_string.Add("Account", GameData.account);
				game_data_string.Add("Language", GameData.language_settings);
				game_data_string.Add("Blood", GameData.blood_settings);
				game_data_string.Add("Audio", GameData.audio_settings);
				
				game_data_string.Add("Difficulty", GameData.difficulty.ToString());
				game_data_string.Add("Score", GameData.score.ToString());
				game_data_string.Add("HiScore", GameData.high_score.ToString());
				game_data_string.Add("Wave", GameData.wave.ToString());
				game_data_string.Add("MaxWave", GameData.high_wave.ToString());
				game_data_string.Add("Kills", GameData.kills.ToString());
				game_data_string.Add("Deaths", GameData.deaths.ToString());
				game_data_string.Add("Innocents", GameData.innocents_died.ToString());
				game_data_string.Add("Shots", GameData.shots_made.ToString());
				game_data_string.Add("Lives", GameData.lives.ToString());
				game_data_string.Add("Fame", GameData.fame_tokens.ToString());
				game_data_string.Add("LVL", GameData.level.ToString());
				game_data_string.Add("EXP", GameData.experience.ToString());
				
				game_data_string.Add("CurrentAugment", GameData.equipped_augment);
				game_data_string.Add("Multiplier", GameData.multiplier_augment.ToString());
				game_data_string.Add("Luck", GameData.luck_augment.ToString());
				game_data_string.Add("Speed", GameData.bullet_speed_augment.ToString());
				
				game_data_string.Add("CurrentAmmo", GameData.equipped_ammo);
				game_data_string.Add("ExplosiveAmmo", GameData.razor_ammo.ToString());
				game_data_string.Add("AntigravAmmo", GameData.antigravity_ammo.ToString());
				game_data_string.Add("AbsorbingAmmo", GameData.absorbing_ammo.ToString());
				game_data_string.Add("InstantAmmo", GameData.instant_ammo.ToString());
				game_data_string.Add("ControlAmmo", GameData.controllable_ammo.ToString());
				
				game_data_string.Add("CurrentItem", GameData.equipped_item);
				game_data_string.Add("BoughtElfEars", GameData.bought_elf_ears);
				game_data_string.Add("BoughtEars", GameData.bought_cat_ears);
				game_data_string.Add("BoughtPruzin", GameData.bought_alien_antennas);
				game_data_string.Add("BoughtSantaHat", GameData.bought_santa_hat);
				game_data_string.Add("BoughtDiadema", GameData.bought_diadem);
				game_data_string.Add("BoughtHorseMask", GameData.bought_horse_mask);
				game_data_string.Add("BoughtWitchHat", GameData.bought_witch_hat);
				game_data_string.Add("BoughtGoldFp", GameData.bought_gold_ft_necklace);
				game_data_string.Add("BoughtTotemMask", GameData.bought_totem_mask);
				game_data_string.Add("BoughtAqua", GameData.bought_diving_mask);
				game_data_string.Add("BoughtHorns", GameData.bought_devil_horns);
				game_data_string.Add("BoughtRobot", GameData.bought_terminator_mask);
				game_data_string.Add("BoughtSnakes", GameData.bought_medusa_hat);

				game_data_string.Add("CurrentTrail", GameData.equipped_trail);
				game_data_string.Add("BoughtRainbowBullet", GameData.bought_rainbow_trail);
				game_data_string.Add("BoughtHeartBullet", GameData.bought_love_trail);
				game_data_string.Add("BoughtShadowBullet", GameData.bought_shadow_trail);
	
				// Achievements are stored by position in achievements_states.Values, as
				// AchievementUnlocked_0, _1 and so on. LoadEverything maps index i back to
				// achievements_keys[i], so both collections must list achievements in the same
				// order.
				int i = 0;
				foreach (bool unlocked in GameData.achievements_states.Values) {
					if (unlocked == true) {
						game_data_string.Add ("AchievementUnlocked_" + i, "True");
					}
					else if (unlocked == false) {
						// Removing first lets the False entry replace any existing entry with that
						// key instead of throwing.
						game_data_string.Remove ("AchievementUnlocked_" + i);
						game_data_string.Add ("AchievementUnlocked_" + i, "False");
					}
					i++;
				}

			}
			catch (Exception exception) { 
				print(exception);
			}
			
			// Only the success callback sets saved_game_data_to_online_storage and hides the
			// overlay. On failure the flag stays false and the wait loop below keeps polling.
			session.StoragePut("DEUL", game_data_string, 
				success: delegate () {
					print ("All game data has been saved to online storage.");
					saved_game_data_to_online_storage = true;
					GameObject.Find ("MenuInterface").SendMessage ("HideSavingLoadingState");
				}, 
				error: delegate (int status, string reason) {
					if (status >= 500) { Debug.LogError(status + ": " + reason); }
					else { Debug.LogWarning (status + ": " + reason); }
				}
			);

			// Polling once per second means the coroutine completes only after the DEUL upload has
			// succeeded.
			while (!saved_game_data_to_online_storage) { 
				yield return new WaitForSeconds(1); 
			}
		}
	}

	/// <summary>
	/// Downloads the DEUL record into GameData. It first writes a fresh Stamp, so the online side
	/// then carries the current time.
	/// </summary>
	public IEnumerator LoadEverything () {

		if (online) {

			GameObject.Find ("MenuInterface").SendMessage ("ShowSavingLoadingState", "LOADING");

			//Creates new online storage object.
			Dictionary<string, string> timestamp = new Dictionary<string,string>();
			timestamp.Add("Time", DateTime.UtcNow.ToString("yyyyMMddHHmmssffff"));
			session.StoragePut("Stamp", timestamp,
			    success: delegate () {
			    },
			    error: delegate 	(int status, string reason) {
					if (status >= 500) { Debug.LogError(status + ": " + reason); }
					else { Debug.LogWarning (status + ": " + reason); }
				}
			);
			
			// If this read fails, the error callback falls back to uploading local data through
			// SaveEverything.
			session.StorageGet("DEUL",
			  success: delegate (IDictionary<string, string> success) {
				try {

				string account_string;
				// TryGetValue leaves the out string null when a key is absent, so string fields
				// such as this one become null. The numeric fields below fall back to 0 because
				// TryParse fails on null.
				success.TryGetValue( "Account", out account_string );
				GameData.account = account_string;

				string language;
				success.TryGetValue( "Language", out language );
				GameData.language_settings = language;

				string blood;
				success.TryGetValue( "Blood", out blood );
				GameData.blood_settings = blood;

				string audio;
				success.TryGetValue( "Audio", out audio );
				GameData.audio_settings = audio;
				
				string difficulty;
				success.TryGetValue( "Difficulty", out difficulty );
				float difficulty_parsed = 0;
				// Example: a stored "1.5" gives 1.5, while missing or non-numeric text gives 0 and
				// overwrites the local difficulty with it.
				float.TryParse (difficulty, out difficulty_parsed);
				GameData.difficulty = difficulty_parsed;

				string score;
				success.TryGetValue( "Score", out score );
				int score_parsed = 0;
				int.TryParse (score, out score_parsed);
				GameData.score = score_parsed;
				
				string hiscore;
				success.TryGetValue( "HiScore", out hiscore );
				int hiscore_parsed = 0;
				int.TryParse (hiscore, out hiscore_parsed);
				GameData.high_score = hiscore_parsed;
				
				string wave;
				success.TryGetValue( "Wave", out wave );
				int wave_parsed = 0;
				int.TryParse (wave, out wave_parsed);
				GameData.wave = wave_parsed;
				
				string maxwave;
				success.TryGetValue( "MaxWave", out maxwave );
				int maxwave_parsed = 0;
				int.TryParse (maxwave, out maxwave_parsed);
				GameData.high_wave = maxwave_parsed;
				
				string kills;
				success.TryGetValue( "Kills", out kills );
				int kills_parsed = 0;
				int.TryParse (kills, out kills_parsed);
				GameData.kills = kills_parsed;
				
				string deaths;
				success.TryGetValue( "Deaths", out deaths );
				int deaths_parsed = 0;
				int.TryParse (deaths, out deaths_parsed);
				GameData.deaths = deaths_parsed;
				
				string innocents;
				success.TryGetValue( "Innocents", out innocents );
				int innocents_parsed = 0;
				int.TryParse (innocents, out innocents_parsed);
				GameData.innocents_died = innocents_parsed;
				
				string shots;
				success.TryGetValue( "Shots", out shots );
				int shots_parsed = 0;
				int.TryParse (shots, out shots_parsed);
				GameData.shots_made = shots_parsed;
				
				string lives;
				success.TryGetValue( "Lives", out lives );
				int lives_parsed = 0;
				int.TryParse (lives, out lives_parsed);
				GameData.lives = lives_parsed;
				
				string fame;
				success.TryGetValue( "Fame", out fame );
				int fame_parsed = 0;
				int.TryParse (fame, out fame_parsed);
				GameData.fame_tokens = fame_parsed;
				
				string level;
				success.TryGetValue( "LVL", out level );
				int level_parsed = 0;
				int.TryParse (level, out level_parsed);
				GameData.level = level_parsed;
				
				string experience;
				success.TryGetValue( "EXP", out experience );
				float experience_parsed = 0;
				float.TryParse (experience, out experience_parsed);
				GameData.experience = experience_parsed;

				string equipped_augment;
				success.TryGetValue("CurrentAugment", out equipped_augment);
				GameData.equipped_augment = equipped_augment;

				string multiplier;
				success.TryGetValue("Multiplier", out multiplier);
				int multiplier_parsed = 0;
				int.TryParse(multiplier, out multiplier_parsed);
				GameData.multiplier_augment = multiplier_parsed;

				string luck;
				success.TryGetValue("Luck", out luck);
				int luck_parsed = 0;
				int.TryParse(luck, out luck_parsed);
				GameData.luck_augment = luck_parsed;

				string speed;
				success.TryGetValue("Speed", out speed);
				int speed_parsed = 0;
				int.TryParse(speed, out speed_parsed);
				GameData.bullet_speed_augment = speed_parsed;

				string equipped_ammo;
				success.TryGetValue("CurrentAmmo", out equipped_ammo);
				GameData.equipped_ammo = equipped_ammo;

				string explosive_ammo;
				success.TryGetValue("ExplosiveAmmo", out explosive_ammo);
				int explosive_ammo_parsed = 0;
				int.TryParse(explosive_ammo, out explosive_ammo_parsed);
				GameData.razor_ammo = explosive_ammo_parsed;

				string antigravity_ammo;
				success.TryGetValue("AntigravAmmo", out antigravity_ammo);
				int antigravity_ammo_parsed = 0;
				int.TryParse(antigravity_ammo, out antigravity_ammo_parsed);
				GameData.antigravity_ammo = antigravity_ammo_parsed;

				string absorbing_ammo;
				success.TryGetValue("AbsorbingAmmo", out absorbing_ammo);
				int absorbing_ammo_parsed = 0;
				int.TryParse(absorbing_ammo, out absorbing_ammo_parsed);
				GameData.absorbing_ammo = absorbing_ammo_parsed;

				string instant_ammo;
				success.TryGetValue("InstantAmmo", out instant_ammo);
				int instant_ammo_parsed = 0;
				int.TryParse(instant_ammo, out instant_ammo_parsed);
				GameData.instant_ammo = instant_ammo_parsed;

				string controllable_ammo;
				success.TryGetValue("ControlAmmo", out controllable_ammo);
				int controllable_ammo_parsed = 0;
				int.TryParse(controllable_ammo, out controllable_ammo_parsed);
				GameData.controllable_ammo = controllable_ammo_parsed;

				string equipped_item;
				success.TryGetValue("CurrentItem", out equipped_item);
				GameData.equipped_item = equipped_item;

				string bought_elf_ears;
				success.TryGetValue("BoughtElfEars", out bought_elf_ears);
				GameData.bought_elf_ears = bought_elf_ears;

				string bought_cat_ears;
				success.TryGetValue("BoughtEars", out bought_cat_ears);
				GameData.bought_cat_ears = bought_cat_ears;

				string bought_alien_antennas;
				success.TryGetValue("BoughtPruzin", out bought_alien_antennas);
				GameData.bought_alien_antennas = bought_alien_antennas;

				string bought_santa_hat;
				success.TryGetValue("BoughtSantaHat", out bought_santa_hat);
				GameData.bought_santa_hat = bought_santa_hat;

				string bought_diadem;
				success.TryGetValue("BoughtDiadema", out bought_diadem);
				GameData.bought_diadem = bought_diadem;

				string bought_horse_mask;
				success.TryGetValue("BoughtHorseMask", out bought_horse_mask);
				GameData.bought_horse_mask = bought_horse_mask;

				string bought_witch_hat;
				success.TryGetValue("BoughtWitchHat", out bought_witch_hat);
				GameData.bought_witch_hat = bought_witch_hat;

				string bought_gold_ft_necklace;
				success.TryGetValue("BoughtGoldFp", out bought_gold_ft_necklace);
				GameData.bought_gold_ft_necklace = bought_gold_ft_necklace;

				string bought_totem_mask;
				success.TryGetValue("BoughtTotemMask", out bought_totem_mask);
				GameData.bought_totem_mask = bought_totem_mask;

				string bought_diving_mask;
				success.TryGetValue("BoughtAqua", out bought_diving_mask);
				GameData.bought_diving_mask = bought_diving_mask;

				string bought_devil_horns;
				success.TryGetValue("BoughtHorns", out bought_devil_horns);
				GameData.bought_devil_horns = bought_devil_horns;

				string bought_terminator_mask;
				success.TryGetValue("BoughtRobot", out bought_terminator_mask);
				GameData.bought_terminator_mask = bought_terminator_mask;

				string bought_medusa_hat;
				success.TryGetValue("BoughtSnakes", out bought_medusa_hat);
				GameData.bought_medusa_hat = bought_medusa_hat;

				string equipped_trail;
				success.TryGetValue("CurrentTrail", out equipped_trail);
				GameData.equipped_trail = equipped_trail;

				string bought_rainbow_trail;
				success.TryGetValue("BoughtRainbowBullet", out bought_rainbow_trail);
				GameData.bought_rainbow_trail = bought_rainbow_trail;

				string bought_love_trail;
				success.TryGetValue("BoughtHeartBullet", out bought_love_trail);
				GameData.bought_love_trail = bought_love_trail;

				string bought_shadow_trail;
				success.TryGetValue("BoughtShadowBullet", out bought_shadow_trail);
				GameData.bought_shadow_trail = bought_shadow_trail;
	
				// This enumerator is advanced once per index only to print each text entry's key
				// and value. The state itself is written through achievements_keys[i], and a
				// stored value other than True or False, or a missing key, leaves that achievement
				// unchanged.
				var achievement_data = GameData.achievements_texts.GetEnumerator ();
				for (int i = 0; i < GameData.achievements_keys.Length; i++) {
					achievement_data.MoveNext ();
						
					string achievement;
					success.TryGetValue ("AchievementUnlocked_" + i, out achievement);
					if (achievement == "True") {
						GameData.achievements_states [GameData.achievements_keys [i]] = true;
						print ("Updating local achievement with TRUE " + GameData.achievements_keys [i] + " " + achievement_data.Current.Key + " " + achievement_data.Current.Value + " state using account data."); 
					} else if (achievement == "False") {
						GameData.achievements_states [GameData.achievements_keys [i]] = false;
						print ("Updating local achievement with FALSE " + GameData.achievements_keys [i] + " " + achievement_data.Current.Key + " " + achievement_data.Current.Value + " state using account data."); 
					}
				}
				
				}
				catch (Exception exception) { print(exception); }
				
				// This runs after the catch, so the flag is set and the overlay hidden even when
				// parsing threw partway through.
				print ("All game data has been loaded from online storage.");
				loaded_game_data_from_online_storage = true;

				// Maps stored Show and Hide values to Enabled and Disabled. Any other value stays
				// as it was loaded.
				if (GameData.blood_settings == "Show") {
					GameData.blood_settings = "Enabled";
				}
				else if (GameData.blood_settings == "Hide") {
					GameData.blood_settings = "Disabled";
				}

				GameObject.Find ("MenuInterface").SendMessage ("HideSavingLoadingState");
			}, 
			error: delegate (int status, string reason) {
				// A failed read starts SaveEverything, which uploads local data instead.
				// loaded_game_data_from_online_storage stays false, so this coroutine keeps
				// polling.
				StartCoroutine(SaveEverything());
				if (status >= 500) { Debug.LogError(status + ": " + reason); }
				else { Debug.LogWarning (status + ": " + reason); }
			}
		);

			// Polls once per second until the DEUL read succeeds.
			while (!loaded_game_data_from_online_storage) { yield return new WaitForSeconds(1); }
		}
	}
}
