/*
 * Keeps the player's account state in static fields that every scene can read, with the values
 * stored in anti-cheat obscured types, and wraps the deul token, special energy and extra life
 * counters in small mutators. LoadInitialAccountData reads the locally stored identity and, for a
 * non-guest, waits for a server verification callback before it reports done. LoadAllAccountData
 * asks for the full account data and waits for a download flag. The coroutines and callbacks
 * coordinate only through shared static boolean flags: a coroutine clears a flag before sending a
 * request, and a callback sets it once the response arrives. setDefaultsForAccount adds default
 * items to the inventories without overwriting existing entries, and initializeAccountData
 * replaces null lists in downloaded data with empty ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

////////////////////////////
//This simple class represents the account.
public static partial class Account
{
    ////////////////////////////
    //These are the members of this class. They are static so that objects across scenes have access to this state. 
    public static GameObject current_weapon_prefab;
    public static ObscuredInt loot_crates = 0;

    /// <summary>
    /// user_token, username and is_guest are set from stored data by LoadInitialAccountData, may be
    /// replaced with server values by verifyAuthenticationCallback, and are reset to guest values
    /// by logout.
    /// </summary>
    public static ObscuredString user_token;
    public static ObscuredString account_type;
    public static ObscuredString username;
    public static ObscuredBool is_guest;
    /// <summary>
    /// Each handshake flag is cleared before its request is sent. If it were cleared afterwards
    /// instead, a callback that ran synchronously would have its true overwritten, and the waiting
    /// coroutine would never resume.
    /// </summary>
    public static ObscuredBool account_verification_is_complete;
    public static ObscuredBool all_account_data_is_downloaded;
    public static ObscuredBool play_session_stats_have_been_saved;
    /// <summary>
    /// Both loaders share this flag: each clears it on entry and sets it at the end, so it reflects
    /// whichever loader wrote it last.
    /// </summary>
    public static ObscuredBool loading_is_complete;


    public static ObscuredInt fame_tokens;
    /// <summary>
    /// Written only through setDeulTokens, so every change goes through the add and remove methods
    /// below.
    /// </summary>
    private static ObscuredInt _deul_tokens;
    public static ObscuredInt deul_tokens
    {
        get { return _deul_tokens; }
    }
    /// <summary>
    /// With the modifier back at 1.0, addDeulTokens and addDeulTokensWithoutModifier give the same
    /// result.
    /// </summary>
    public static void resetDeulTokenModifier()
    {
        deul_token_modifier = 1.0f;
    }
    private static void setDeulTokens(ObscuredInt token_amount)
    {
        _deul_tokens = token_amount;
    }
    public static void addDeulTokens(ObscuredInt token_amount)
    {
        // Scales the amount by deul_token_modifier and truncates toward zero: with a modifier of
        // 1.5, adding 3 gives (int)4.5 = 4 tokens.
        setDeulTokens((int)deul_tokens + (int)((int)token_amount * deul_token_modifier));
    }
    /// <summary>
    /// Ignores the modifier, so with a modifier of 2, adding 5 still adds exactly 5.
    /// </summary>
    public static void addDeulTokensWithoutModifier(ObscuredInt token_amount)
    {
        setDeulTokens((int)deul_tokens + (int)token_amount);
    }
    /// <summary>
    /// Routes through addDeulTokens, so the modifier scales removals as well: with a modifier of 2,
    /// removing 5 takes away 10. No floor is applied, so the total can drop below zero.
    /// </summary>
    public static void removeDeulTokens(ObscuredInt token_amount)
    {
        addDeulTokens((int)(-1 * (int)token_amount));
    }

    /// <summary>
    /// Starts at 100, which matches the default max_special_energy, so the first clamp leaves it
    /// unchanged.
    /// </summary>
    private static ObscuredFloat _current_special_energy = 100.0f;
    public static ObscuredFloat current_special_energy
    {
        get { return _current_special_energy; }
    }
    private static void setSpecialEnergy(ObscuredFloat energy_amount)
    {
        // Clamps to the range 0 to max_special_energy, using the maximum at the time of the call.
        // With 90 held and a maximum of 100, adding 25 gives 115, which clamps to 100. With 50
        // held, removing 120 gives -70, which clamps to 0.
        _current_special_energy = energy_amount;
        _current_special_energy = Math.Max(_current_special_energy, 0.0f);
        // If max_special_energy is lowered later, the stored value stays above the new maximum
        // until the next call through setSpecialEnergy.
        _current_special_energy = Math.Min(_current_special_energy, max_special_energy);
    }
    public static void refillSpecialEnergy()
    {
        setSpecialEnergy(max_special_energy);
    }
    public static void addSpecialEnergy(ObscuredFloat energy_amount)
    {
        setSpecialEnergy(_current_special_energy + energy_amount);
    }
    public static void removeSpecialEnergy(ObscuredFloat energy_amount)
    {
        // Negates the amount and reuses addSpecialEnergy, so removals get the same clamping at
        // zero.
        addSpecialEnergy(-1 * energy_amount);
    }

    /// <summary>
    /// Unlike special energy, extra lives have no bounds: subtracting more than the current count
    /// leaves a negative value.
    /// </summary>
    private static ObscuredInt _extra_lives;
    public static ObscuredInt extra_lives
    {
        get { return _extra_lives; }
    }
    private static void setExtraLives(ObscuredInt lives)
    {
        _extra_lives = lives;
    }
    public static void addExtraLives(ObscuredInt lives)
    {
        setExtraLives(_extra_lives + lives);
    }
    public static void subtractExtraLives(ObscuredInt lives)
    {
        setExtraLives(_extra_lives - lives);
    }

    public static ObscuredInt total_objects_broken_count;

    /// <summary>
    /// Public and writable from anywhere; addDeulTokens reads it on every call, and
    /// resetDeulTokenModifier sets it back to 1.0.
    /// </summary>
    public static ObscuredFloat deul_token_modifier = 1.0f;

    /// <summary>
    /// Upper bound used by setSpecialEnergy and the target value for refillSpecialEnergy.
    /// </summary>
    public static ObscuredFloat max_special_energy = 100.0f;
    public static ObscuredBool updated_interstitial_rules;
    public static ObscuredInt levels_till_next_interstitial_original_value = 10;
    /// <summary>
    /// Static field initializers run in textual order within the file, so the original value of 10
    /// is already assigned when this copy is taken. This field starts at 10 and can count down
    /// while the original stays as the reset value.
    /// </summary>
    public static ObscuredInt levels_till_next_interstitial = levels_till_next_interstitial_original_value;

    /// <summary>
    /// One shared instance of each loader operation, created when the class is first initialized.
    /// </summary>
    public static LoadInitialAccountData loadInitialAccountData = new LoadInitialAccountData();
    public static LoadAllAccountData loadAllAccountData = new LoadAllAccountData();
                                                             

    ////////////////////////////
    //This method creates a singular struct that represents the local state of the selected character within this account.
    public static BaseCharacter.CharacterInfo getAccountCharacterInfo()
    {
		// Copies the selected character, fashion item, weapon and skill sheet from the inventories
		// into a new struct, so later inventory changes do not alter the returned value.
		BaseCharacter.CharacterInfo character_info = new BaseCharacter.CharacterInfo();
		character_info.name = CharacterInventory.current_owned_character.clean_name;
		// A missing fashion item is allowed and is recorded by the name "Nothing". The character
		// and weapon are read without null checks, so both must already be selected before this is
		// called.
		if(FashionItemInventory.current_owned_fashion_item != null)
		{
			character_info.fashion_item_name = FashionItemInventory.current_owned_fashion_item.clean_name;
		}
        else
        {
			character_info.fashion_item_name = "Nothing";
        }
		character_info.weapon_name = WeaponInventory.current_owned_weapon.clean_name;
		character_info.skill_sheet = SkillInventory.getCharacterSkillSheet();
		
		return character_info;
	}
	
	/// <summary>
	/// Same assembly as getAccountCharacterInfo, but for New_BaseCharacter.CharacterInfo, with the
	/// skill sheet taken from getNewCharacterSkillSheet.
	/// </summary>
	public static New_BaseCharacter.CharacterInfo getAccountNewCharacterInfo()
	{
		New_BaseCharacter.CharacterInfo character_info = new New_BaseCharacter.CharacterInfo();
		character_info.name = CharacterInventory.current_owned_character.clean_name;;
		if(FashionItemInventory.current_owned_fashion_item != null)
		{
			character_info.fashion_item_name = FashionItemInventory.current_owned_fashion_item.clean_name;
		}
        else
        {
			character_info.fashion_item_name = "Nothing";
        }
		character_info.weapon_name = WeaponInventory.current_owned_weapon.clean_name;
		character_info.skill_sheet = SkillInventory.getNewCharacterSkillSheet();
		
		return character_info;
	}

    ////////////////////////////
    //This method logs the account out.
    public static void logout()
    {
        // Only the identity fields are reset. Inventories, tokens and the loading flags keep their
        // values.
        is_guest = true;
        username = "Guest";
        user_token = string.Empty;
    }

    ////////////////////////////
    //The rest of these methods assume local interaction with the inventories.
    public static ObscuredBool logIn(ObscuredString user, ObscuredString password)
    {
        return true;
    }

    /// <summary>
    /// Coroutine that restores identity from stored data at startup. Only a non-guest waits for the
    /// server, so a guest finishes in the same frame.
    /// </summary>
    public class LoadInitialAccountData : ALTARIOAsyncOperation
    {
		public override IEnumerator callAsync(params object[] arguments)
		{
			loading_is_complete = false;
			
			progress = 0.0f;
			
			// Cleared before any request so that a true left over from an earlier run cannot end
			// the wait below early.
			account_verification_is_complete = false;
			
			InitialAccountData initial_account_data = PlayerDatabase.getInitialAccountData();
                    
            username = initial_account_data.initial_username;
            // These values may be replaced by verifyAuthenticationCallback before loading ends.
            is_guest = initial_account_data.initial_is_guest;
			user_token = initial_account_data.initial_user_token;
			
			// if the user is not a guest, verify user token with server
			if(is_guest)
            {
                // A guest has no token to verify, so the flag is set directly and no wait happens.
                account_verification_is_complete = true;
            }
            else
            {
				// The callback is registered only on this non-guest path; it sets
				// account_verification_is_complete, which the next line waits on.
				PlayerDatabase.verifyAuthentication(verifyAuthenticationCallback);
				
				yield return new WaitUntil(()=>account_verification_is_complete);
			}
			
			// Reached after verification, whether it succeeded or failed, so progress reaches 1.0
			// even when the server returned errors.
			progress = 1.0f;
			
			is_done = true;
			
			loading_is_complete = true;
		}
		
		/// <summary>
		/// Handles the server's verification response. is_guest is not changed on success, so it
		/// stays false, as read on the non-guest path. On failure, logout may turn the session into
		/// a guest session.
		/// </summary>
		protected void verifyAuthenticationCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions, VerifyAuthenticationAPI.AuthenticationData authentication_data)
		{		
            ObscuredString errors_as_string;
            ObscuredString actions_as_string;
			// Any non-empty error array takes the error branch; the errors array itself must not
			// be null.
			if(errors.Length > 0)
            {
                errors_as_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
                // A token the server rejected: go on as the guest the prefs were reset to.
                if (authentication_data.authentication_failed) logout();
			}
			else // the user is authenticated
			{	
                // Success path: the server's token and username replace the stored ones, so a
                // renamed user or a reissued token takes effect at once.
                actions_as_string = PlayerDatabaseUtils.getConcatenatedActions(actions);
				
				//	propagate the returned user data, including any changes explicitly made by the server
                user_token          = authentication_data.user_token;
                username            = authentication_data.username;
			}
			
			// This is set after both branches on purpose. Leaving it out on the error path would
			// keep LoadInitialAccountData waiting forever. On a server error, user_token keeps the locally
			// stored value.
			account_verification_is_complete = true;
		}
    }
	
	public partial class LoadAllAccountData : ALTARIOAsyncOperation
    {
        /// <summary>
        /// Coroutine that requests the full account data and finishes once
        /// processAllAccountDataCallback has set all_account_data_is_downloaded.
        /// </summary>
        public override IEnumerator callAsync(params object[] arguments)
        {
			loading_is_complete = false;
			
			// Both flags are cleared before the request. A true left over from an earlier load
			// would otherwise end the wait below at once.
			all_account_data_is_downloaded = false;
			// Reset here, but the coroutine never waits on it; savePlaySessionStatsCallback sets
			// it separately.
			play_session_stats_have_been_saved = false;
			
            progress = 0.0f;
			
            // Yields for one frame before the request, so the 0.0 progress can be observed first.
            yield return 0;
			
            progress = 0.1f;
			
            PlayerDatabase.fetchAllAccountData(processAllAccountDataCallback);
			
            // No timeout: the coroutine stays suspended until the download flag turns true.
            yield return new WaitUntil(
                () => { return all_account_data_is_downloaded; }
            );
			
            // 0.5 and 1.0 are assigned in the same frame, so a reader checking once per frame sees
            // only 1.0.
            progress = 0.5f;
			
            progress = 1.0f;
			
            is_done = true;
			
			loading_is_complete = true;
        }
		
        /// <summary>
        /// Marks the stats save as finished after both the error and the success branch, so
        /// anything waiting on play_session_stats_have_been_saved is released either way.
        /// </summary>
        protected void savePlaySessionStatsCallback(PlayerDatabaseUtils.ObscuredResponseError[] errors, ObscuredString[] actions)
        {
            ObscuredString errors_as_string;
            ObscuredString actions_as_string;
            if(errors.Length > 0)
            {
                errors_as_string = PlayerDatabaseUtils.getConcatenatedErrors(errors);
            }
            else
            {
                actions_as_string = PlayerDatabaseUtils.getConcatenatedActions(actions);
            }

            play_session_stats_have_been_saved = true;
        }
		
	    /// <summary>
	    /// Replaces each null list in the downloaded data with a new empty list of the matching
	    /// type. Lists that are already present are left as they are, with their contents
	    /// untouched, so later code can iterate every list without a null check.
	    /// </summary>
	    protected void initializeAccountData(SaveAllAccountDataAPI.AllAccountData all_account_data)
	    {
            //Instantiate all of the initial containers for the account.

            if (all_account_data.unlocked_augment_types == null)
            {
                all_account_data.unlocked_augment_types = new List<AugmentInventory.UnlockedAugmentType>();
            }
            if (all_account_data.unlocked_bullet_trails == null)
            {
                all_account_data.unlocked_bullet_trails = new List<BulletTrailInventory.UnlockedBulletTrail>();
            }
            if (all_account_data.unlocked_characters == null)
            {
                all_account_data.unlocked_characters = new List<CharacterInventory.UnlockedCharacter>();
            }
            if (all_account_data.unlocked_fashion_items == null)
            {
                all_account_data.unlocked_fashion_items = new List<FashionItemInventory.UnlockedFashionItem>();
            }
            if (all_account_data.unlocked_minigames == null)
            {
                all_account_data.unlocked_minigames = new List<MinigameInventory.UnlockedMinigame>();
            }
            if (all_account_data.unlocked_scenes == null)
            {
                all_account_data.unlocked_scenes = new List<SceneInventory.UnlockedScene>();
            }
            if (all_account_data.unlocked_weapons == null)
            {
                all_account_data.unlocked_weapons = new List<WeaponInventory.UnlockedWeapon>();
            }
            if (all_account_data.owned_achievements == null)
            {
                all_account_data.owned_achievements = new List<AchievementInventory.OwnedAchievement>();
            }
            if (all_account_data.equipped_owned_augment_stacks == null)
            {
                all_account_data.equipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();
            }
            if (all_account_data.unequipped_owned_augment_stacks == null)
            {
                all_account_data.unequipped_owned_augment_stacks = new List<AugmentInventory.OwnedAugmentStack>();
            }
            if (all_account_data.owned_breakables == null)
            {
                all_account_data.owned_breakables = new List<BreakableInventory.OwnedBreakable>();
            }
            if (all_account_data.owned_bullet_trails == null)
            {
                all_account_data.owned_bullet_trails = new List<BulletTrailInventory.OwnedBulletTrail>();
            }
            if (all_account_data.owned_characters == null)
            {
                all_account_data.owned_characters = new List<CharacterInventory.OwnedCharacter>();
            }
            if (all_account_data.owned_fashion_items == null)
            {
                all_account_data.owned_fashion_items = new List<FashionItemInventory.OwnedFashionItem>();
            }
            if (all_account_data.owned_gifts == null)
            {
                all_account_data.owned_gifts = new List<GiftInventory.OwnedGift>();
            }
            if (all_account_data.owned_minigames == null)
            {
                all_account_data.owned_minigames = new List<MinigameInventory.OwnedMinigame>();
            }
            if (all_account_data.owned_scenes == null)
            {
                all_account_data.owned_scenes = new List<SceneInventory.OwnedScene>();
            }
            if (all_account_data.owned_skills == null)
            {
                all_account_data.owned_skills = new List<SkillInventory.OwnedSkill>();
            }
            if (all_account_data.owned_weapons == null)
            {
                all_account_data.owned_weapons = new List<WeaponInventory.OwnedWeapon>();
            }

            // Statistic lists are split by value type (datetime, float, integer, string), and each
            // is defaulted on its own.
            if (all_account_data.owned_datetime_statistics == null)
            {
                all_account_data.owned_datetime_statistics = new List<StatisticInventory.OwnedDatetimeStatistic>();
            }
            if (all_account_data.owned_float_statistics == null)
            {
                all_account_data.owned_float_statistics = new List<StatisticInventory.OwnedFloatStatistic>();
            }
            if (all_account_data.owned_integer_statistics == null)
            {
                all_account_data.owned_integer_statistics = new List<StatisticInventory.OwnedIntegerStatistic>();
            }
            if (all_account_data.owned_string_statistics == null)
            {
                all_account_data.owned_string_statistics = new List<StatisticInventory.OwnedStringStatistic>();
            }

            // Play session stats are defaulted like the inventory lists.
            if (all_account_data.play_session_stats == null)
            {
                all_account_data.play_session_stats = new List<StatisticRecorder.PlaySessionStat>();
            }
        }
        /// <summary>
        /// Adds default entries to the static inventory dictionaries, keyed by name, and never
        /// overwrites an existing key. Running it after server data has loaded therefore only fills
        /// gaps, and running it twice adds nothing new. No defaults are added here for
        /// achievements, augment stacks or statistics.
        /// </summary>
        public static void setDefaultsForAccount()
        {
            //Add the default account data.

            foreach (ObscuredString unlocked_augment_type_name in AugmentInventory.DEFAULT_UNLOCKED_AUGMENT_TYPE_NAMES)
            {
                // The ContainsKey check also protects against a name listed twice in a defaults
                // array: the second occurrence is skipped instead of making Add throw on a
                // duplicate key. Every loop below follows the same pattern.
                if (!AugmentInventory.unlocked_augment_types.ContainsKey(unlocked_augment_type_name))
                {
                    // Each new entry gets a freshly constructed ALTARIODateTime, while entries
                    // that already exist keep their own.
                    AugmentInventory.unlocked_augment_types.Add(
                        unlocked_augment_type_name,
                        new AugmentInventory.UnlockedAugmentType(
                            unlocked_augment_type_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString unlocked_bullet_trail_name in BulletTrailInventory.DEFAULT_UNLOCKED_BULLET_TRAIL_NAMES)
            {
                if (!BulletTrailInventory.unlocked_bullet_trails.ContainsKey(unlocked_bullet_trail_name))
                {
                    BulletTrailInventory.unlocked_bullet_trails.Add(
                        unlocked_bullet_trail_name,
                        new BulletTrailInventory.UnlockedBulletTrail(
                            unlocked_bullet_trail_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString unlocked_character_name in CharacterInventory.DEFAULT_UNLOCKED_CHARACTER_NAMES)
            {
                if (!CharacterInventory.unlocked_characters.ContainsKey(unlocked_character_name))
                {
                    CharacterInventory.unlocked_characters.Add(
                        unlocked_character_name,
                        new CharacterInventory.UnlockedCharacter(
                            unlocked_character_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString unlocked_fashion_item_name in FashionItemInventory.DEFAULT_UNLOCKED_FASHION_ITEM_NAMES)
            {
                if (!FashionItemInventory.unlocked_fashion_items.ContainsKey(unlocked_fashion_item_name))
                {
                    FashionItemInventory.unlocked_fashion_items.Add(
                        unlocked_fashion_item_name,
                        new FashionItemInventory.UnlockedFashionItem(
                            unlocked_fashion_item_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString unlocked_minigame_name in MinigameInventory.DEFAULT_UNLOCKED_MINIGAME_NAMES)
            {
                if (!MinigameInventory.unlocked_minigames.ContainsKey(unlocked_minigame_name))
                {
                    MinigameInventory.unlocked_minigames.Add(
                        unlocked_minigame_name,
                        new MinigameInventory.UnlockedMinigame(
                            unlocked_minigame_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString unlocked_scene_name in SceneInventory.DEFAULT_UNLOCKED_SCENE_NAMES)
            {
                if (!SceneInventory.unlocked_scenes.ContainsKey(unlocked_scene_name))
                {
                    SceneInventory.unlocked_scenes.Add(
                        unlocked_scene_name,
                        new SceneInventory.UnlockedScene(
                            unlocked_scene_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString unlocked_weapon_name in WeaponInventory.DEFAULT_UNLOCKED_WEAPON_NAMES)
            {
                if (!WeaponInventory.unlocked_weapons.ContainsKey(unlocked_weapon_name))
                {
                    WeaponInventory.unlocked_weapons.Add(
                        unlocked_weapon_name,
                        new WeaponInventory.UnlockedWeapon(
                            unlocked_weapon_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }

            // From here on, the loops fill the owned dictionaries in the same way, from the
            // DEFAULT_OWNED name arrays.
            foreach (ObscuredString owned_breakable_name in BreakableInventory.DEFAULT_OWNED_BREAKABLE_NAMES)
            {
                if (!BreakableInventory.owned_breakables.ContainsKey(owned_breakable_name))
                {
                    BreakableInventory.owned_breakables.Add(
                        owned_breakable_name,
                        new BreakableInventory.OwnedBreakable(
                            owned_breakable_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString owned_bullet_trail_name in BulletTrailInventory.DEFAULT_OWNED_BULLET_TRAIL_NAMES)
            {
                if (!BulletTrailInventory.owned_bullet_trails.ContainsKey(owned_bullet_trail_name))
                {
                    BulletTrailInventory.owned_bullet_trails.Add(
                        owned_bullet_trail_name,
                        new BulletTrailInventory.OwnedBulletTrail(
                            owned_bullet_trail_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString owned_character_name in CharacterInventory.DEFAULT_OWNED_CHARACTER_NAMES)
            {
                if (!CharacterInventory.owned_characters.ContainsKey(owned_character_name))
                {
                    CharacterInventory.owned_characters.Add(
                        owned_character_name,
                        new CharacterInventory.OwnedCharacter(
                            owned_character_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString owned_fashion_item_name in FashionItemInventory.DEFAULT_OWNED_FASHION_ITEM_NAMES)
            {
                if (!FashionItemInventory.owned_fashion_items.ContainsKey(owned_fashion_item_name))
                {
                    FashionItemInventory.owned_fashion_items.Add(
                        owned_fashion_item_name,
                        new FashionItemInventory.OwnedFashionItem(
                            owned_fashion_item_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString owned_gift_name in GiftInventory.DEFAULT_OWNED_GIFT_NAMES)
            {
                if (!GiftInventory.owned_gifts.ContainsKey(owned_gift_name))
                {
                    GiftInventory.owned_gifts.Add(
                        owned_gift_name,
                        new GiftInventory.OwnedGift(
                            owned_gift_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString owned_minigame_name in MinigameInventory.DEFAULT_OWNED_MINIGAME_NAMES)
            {
                if (!MinigameInventory.owned_minigames.ContainsKey(owned_minigame_name))
                {
                    MinigameInventory.owned_minigames.Add(
                        owned_minigame_name,
                        new MinigameInventory.OwnedMinigame(
                            owned_minigame_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            foreach (ObscuredString owned_scene_name in SceneInventory.DEFAULT_OWNED_SCENE_NAMES)
            {
                if (!SceneInventory.owned_scenes.ContainsKey(owned_scene_name))
                {
                    SceneInventory.owned_scenes.Add(
                        owned_scene_name,
                        new SceneInventory.OwnedScene(
                            owned_scene_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
            // Skills do not use a default name list. Every defined skill gets an owned entry, so
            // all skills in skill_definitions become owned.
            foreach (KeyValuePair<ObscuredString, SkillInventory.SkillDefinition> entry in SkillInventory.skill_definitions)
            {
                // The lookup key is the definition's name field, not the dictionary key of
                // skill_definitions, so the two should match for the check to line up with
                // existing entries.
                if (!SkillInventory.owned_skills.ContainsKey(entry.Value.name))
                {
                    // Uses indexer assignment rather than Add. The ContainsKey check just above
                    // already stops it from replacing an existing skill.
                    SkillInventory.owned_skills[entry.Value.name] = new SkillInventory.OwnedSkill(
                        entry.Value.name,
                        0
                    );
                }
            }
            foreach (ObscuredString owned_weapon_name in WeaponInventory.DEFAULT_OWNED_WEAPON_NAMES)
            {
                if (!WeaponInventory.owned_weapons.ContainsKey(owned_weapon_name))
                {
                    WeaponInventory.owned_weapons.Add(
                        owned_weapon_name,
                        new WeaponInventory.OwnedWeapon(
                            owned_weapon_name,
                            new ALTARIODateTime()
                        )
                    );
                }
            }
        }
    }

	/// <summary>
	/// Plain data holder that PlayerDatabase.getInitialAccountData returns and
	/// LoadInitialAccountData copies into the static identity fields.
	/// </summary>
	public class InitialAccountData
	{
        ////////////////////////////
        //These are the members of this class. 
        public ObscuredString initial_username;
        public ObscuredBool initial_is_guest;
		public ObscuredString initial_user_token;
		
		////////////////////////////
        //This is the default constructor of the class.
		public InitialAccountData()
		{
		}
		
		////////////////////////////
        //This is the sole other constructor of the class with all class information included within the arguments.
		public InitialAccountData(ObscuredString the_username, ObscuredBool the_is_guest, ObscuredString the_user_token)
		{
            // Copies each argument into the field with the matching name. The parameterless
            // constructor leaves all three fields at their default values.
            initial_username = the_username;
            initial_is_guest = the_is_guest;
			initial_user_token = the_user_token;
		}	
	}
}
