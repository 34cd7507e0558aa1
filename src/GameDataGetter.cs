/*
 * Fetches the whole game data package through a coroutine and publishes it into static definition
 * tables that other classes read. LoadAllGameData.callAsync resets the four shared static flags,
 * starts PlayerDatabase.fetchAllGameData and waits until the fetch callback sets
 * game_data_is_downloaded; only then does it set is_done and loading_is_complete. When the fetch
 * reports errors, processAllGameDataCallback either shows an error that shuts the game down or, if
 * a package was saved before, sets DeviceData.should_use_offline_game_data and fetches once more.
 * A second failure while that flag is set ends in the shutdown error.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Linq;
using UnityEngine;

public static class GameDataGetter
{
	public static ObscuredBool need_to_download_new_game_data = false;

	public static ObscuredBool game_data_is_downloaded = false;

	public static ObscuredBool play_session_stats_have_been_saved = false;

	public static ObscuredBool loading_is_complete = false;

	/// <summary>
	/// The one shared instance; callers read its progress and is_done while its coroutine runs.
	/// </summary>
	public static LoadAllGameData loadAllGameData = new LoadAllGameData();

	public class LoadAllGameData : ALTARIOAsyncOperation
	{
		public override IEnumerator callAsync(params object[] arguments)
		{
			// The flags are cleared first so that a repeat load waits for a new download instead
			// of passing the WaitUntil at once on the previous run's value.
			GameDataGetter.need_to_download_new_game_data = false;
			GameDataGetter.game_data_is_downloaded = false;
			GameDataGetter.play_session_stats_have_been_saved = false;
			GameDataGetter.loading_is_complete = false;
			progress = 0f;
			yield return 0;
			progress = 0.1f;
			progress = 0.2f;
			PlayerDatabase.fetchAllGameData(delegate(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, FetchGameDataPackageAPI.AllGameData result)
			{
				processAllGameDataCallback(errors, actions, result);
			});
			// WaitUntil checks the flag once per frame. The error paths never set it, so the
			// coroutine keeps waiting at progress 0.2 while the error message or the retry is
			// under way.
			yield return new WaitUntil(() => GameDataGetter.game_data_is_downloaded);
			progress = 1f;
			is_done = true;
			GameDataGetter.loading_is_complete = true;
		}

		/// <summary>
		/// On errors, if a package was saved before, the offline flag is set and the method
		/// returns; otherwise a restart is required and a shutdown error is shown. Example: stored
		/// 3 and server 4 sets need_to_download_new_game_data; stored 4 and server 4 leaves it
		/// false.
		/// </summary>
		protected void processGameDataVersionCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, ObscuredInt version)
		{
			if (errors.Length != 0)
			{
				ObscuredString concatenatedErrors = PlayerDatabaseUtils.getConcatenatedErrors(errors);
				if (ObscuredPrefs.GetBool("has_downloaded_game_data_package"))
				{
					DeviceData.should_use_offline_game_data = true;
					return;
				}
				GameManager.game_restart_is_required = true;
				GameManager.createErrorMessageUI(concatenatedErrors, GameManager.shutDownGameFromError);
			}
			else
			{
				ObscuredString concatenatedActions = PlayerDatabaseUtils.getConcatenatedActions(actions);
				ObscuredInt stored_version = ObscuredPrefs.GetInt("game_data_version", 0);
				// A stored value of 0 is the default returned when no version has been saved, so
				// it always asks for a download.
				if ((int)stored_version == 0 || (int)stored_version < (int)version)
				{
					GameDataGetter.need_to_download_new_game_data = true;
				}
			}
		}

		protected void processAllGameDataCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, FetchGameDataPackageAPI.AllGameData all_game_data)
		{
			if (errors.Length != 0)
			{
				ObscuredString concatenatedErrors = PlayerDatabaseUtils.getConcatenatedErrors(errors);
				if (ObscuredPrefs.GetBool("has_downloaded_game_data_package"))
				{
					// The offline flag limits the retries to one: the first failure sets it and
					// fetches again through this same callback, and a failure with the flag
					// already set shows the shutdown error.
					if ((bool)DeviceData.should_use_offline_game_data)
					{
						GameManager.game_restart_is_required = true;
						GameManager.createErrorMessageUI(concatenatedErrors, GameManager.shutDownGameFromError);
					}
					else
					{
						DeviceData.should_use_offline_game_data = true;
						PlayerDatabase.fetchAllGameData(delegate(PlayerDatabaseUtils.ObscuredResponseError[] _errors, ObscuredString[] _actions, FetchGameDataPackageAPI.AllGameData result)
						{
							processAllGameDataCallback(_errors, _actions, result);
						});
					}
				}
				else
				{
					GameManager.game_restart_is_required = true;
					GameManager.createErrorMessageUI(concatenatedErrors, GameManager.shutDownGameFromError);
				}
				return;
			}
			ObscuredString concatenatedActions = PlayerDatabaseUtils.getConcatenatedActions(actions);
			loadAllGameDataToMemory(all_game_data);
			// Saving this flag lets later failed fetches take the offline retry instead of
			// shutting down.
			ObscuredPrefs.SetBool("has_downloaded_game_data_package", true);
			ObscuredString current_demo_pack = ObscuredPrefs.GetString("current_demo_pack", null);
			// Set last, so the waiting coroutine resumes only after every table has been filled.
			GameDataGetter.game_data_is_downloaded = true;
		}

		/// <summary>
		/// Replaces each static table with a new dictionary built from the package, keyed by name
		/// (achievements by code_name). ToDictionary throws on a duplicate or null key, and any
		/// throw here stops the callback before the downloaded flag is set.
		/// </summary>
		protected void loadAllGameDataToMemory(FetchGameDataPackageAPI.AllGameData all_game_data)
		{
			// Stored as received, with no dictionary built; the same goes for the survival
			// difficulty modifiers below.
			MessageOfTheDayInformation.ad_data = all_game_data.ad_data;
			AchievementInventory.achievement_definitions = all_game_data.achievement_definitions.ToDictionary((AchievementInventory.AchievementDefinition x) => x.code_name, (AchievementInventory.AchievementDefinition x) => x);
			AugmentInventory.augment_definitions = all_game_data.augment_definitions.ToDictionary((AugmentInventory.AugmentDefinition x) => x.name, (AugmentInventory.AugmentDefinition x) => x);
			AugmentInventory.augment_type_definitions = all_game_data.augment_type_definitions.ToDictionary((AugmentInventory.AugmentTypeDefinition x) => x.name, (AugmentInventory.AugmentTypeDefinition x) => x);
			BreakableInventory.breakable_definitions = all_game_data.breakable_definitions.ToDictionary((BreakableInventory.BreakableDefinition x) => x.name, (BreakableInventory.BreakableDefinition x) => x);
			BulletTrailInventory.bullet_trail_definitions = all_game_data.bullet_trail_definitions.ToDictionary((BulletTrailInventory.BulletTrailDefinition x) => x.name, (BulletTrailInventory.BulletTrailDefinition x) => x);
			CharacterInventory.character_definitions = all_game_data.character_definitions.ToDictionary((CharacterInventory.CharacterDefinition x) => x.name, (CharacterInventory.CharacterDefinition x) => x);
			// Keys are positions counted from 1, so an array of 100 and 250 becomes 1 → 100 and 2
			// → 250.
			ExperienceRequirementInformation.experience_requirement_definitions = all_game_data.experience_requirement_definitions.Select((ObscuredInt value, int index) => new { value, index }).ToDictionary(x => (ObscuredInt)(x.index + 1), x => x.value);
			FashionItemInventory.fashion_item_definitions = all_game_data.fashion_item_definitions.ToDictionary((FashionItemInventory.FashionItemDefinition x) => x.name, (FashionItemInventory.FashionItemDefinition x) => x);
			GiftInventory.gift_definitions = all_game_data.gift_definitions.ToDictionary((GiftInventory.GiftDefinition x) => x.name, (GiftInventory.GiftDefinition x) => x);
			LanguageInformation.language_definitions = all_game_data.language_definitions.ToDictionary((LanguageInformation.LanguageDefinition x) => x.name, (LanguageInformation.LanguageDefinition x) => x);
			MinigameInventory.minigame_definitions = all_game_data.minigame_definitions.ToDictionary((MinigameInventory.MinigameDefinition x) => x.name, (MinigameInventory.MinigameDefinition x) => x);
			SceneInventory.scene_definitions = all_game_data.scene_definitions.ToDictionary((SceneInventory.SceneDefinition x) => x.name, (SceneInventory.SceneDefinition x) => x);
			SceneInventory.scene_pool_definitions = all_game_data.scene_pool_definitions.ToDictionary((SceneInventory.ScenePoolDefinition x) => x.name, (SceneInventory.ScenePoolDefinition x) => x);
			SkillInventory.skill_definitions = all_game_data.skill_definitions.ToDictionary((SkillInventory.SkillDefinition x) => x.name, (SkillInventory.SkillDefinition x) => x);
			StatisticInventory.statistic_definitions = all_game_data.statistic_definitions.ToDictionary((StatisticInventory.StatisticDefinition x) => x.name, (StatisticInventory.StatisticDefinition x) => x);
			SurvivalDifficultyModifierInformation.survival_difficulty_modifier_definitions = all_game_data.survival_difficulty_modifier_definitions;
			WeaponInventory.weapon_definitions = all_game_data.weapon_definitions.ToDictionary((WeaponInventory.WeaponDefinition x) => x.name, (WeaponInventory.WeaponDefinition x) => x);
		}
	}
}
