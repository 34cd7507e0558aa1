/*
 * Records gameplay statistics in two separate ways. The first is a tree of serializable records
 * for one play session: PlaySessionStat holds earnings, shop visits, scene loads and per-mode
 * runs, and each run holds rounds, which hold deaths, earnings and character snapshots. The second
 * is a set of flat static counters for the current run, raised by the event methods near the end
 * and cleared by runEnd. initializePlaySession must be called before sceneWasLoaded, because
 * play_session_stat stays null until then. Stored numbers, strings and flags use the Obscured
 * wrappers from the Anti-Cheat Toolkit, which keep their values encoded in memory.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public static class StatisticRecorder
{
	/// <summary>
	/// Every member has an explicit number, so a stored number maps to the same member even if the
	/// declaration order changes.
	/// </summary>
	public enum CurrencyType { None, DeulToken = 100, USD = 200 }

	/// <summary>
	/// Every earning source has an explicit value spaced 100 apart, so stored numbers keep their
	/// meaning if members are reordered.
	/// </summary>
	public enum EarningMethod { BrokenBreakable = 0, 
								CollectedStaticEarningObject = 100, 
								CollectedMovingEarningObject = 200,
								AIKilled = 300,
								PlayerWin = 400,
								Tutorial = 500,
								Quest = 600,
								AISpared = 700,
								Headshot = 800,
								ShotRagdoll = 900,
								DisarmedEnemy = 1000,
								PlayerShotProjectile = 1100,
								PuppetCollision = 1200,
								GiftGaming = 1300
							  }

	public static List<PlaySessionStat> play_session_stats = new List<PlaySessionStat>(); 

	/// <summary>
	/// Stays null until initializePlaySession runs; sceneWasLoaded dereferences it without a check.
	/// </summary>
	public static PlaySessionStat play_session_stat;

	/// <summary>
	/// Each call replaces the current session with a fresh one whose start time is set to UTC now,
	/// and the previous session object is dropped from this field.
	/// </summary>
	public static void initializePlaySession()
	{
		play_session_stat = new PlaySessionStat();
	}

	/// <summary>
	/// The run's enemy and token totals are summed only over its survival_round_stats list, so a
	/// round never passed through here counts toward neither total.
	/// </summary>
	public static void startNewSurvivalRound(StatisticRecorder.SurvivalRunStat survival_run_stat_ref,
											 StatisticRecorder.SurvivalRoundStat survival_round_stat_ref)
	{
		survival_run_stat_ref.survival_round_stats.Add( survival_round_stat_ref );
	}

	public static void addExperienceEarnings( List<EarningStat> the_experience_earning_stats )
	{
	}

	public static void addDeulTokenEarnings( List<EarningStat> the_deul_tokens_earnings )
	{
	}

	[System.Serializable]
	public class PlaySessionStat
	{
		/// <summary>
		/// Defaults to false. Nothing shown here sets it.
		/// </summary>
		public ObscuredBool was_created_while_guest = false;
		public ALTARIODateTime start_datetime;
		public ALTARIODateTime end_datetime;

		public List<EarningStat> outside_of_game_mode_deul_token_earning_stats = new List<EarningStat>();
		public List<EarningStat> outside_of_game_mode_experience_earning_stats = new List<EarningStat>();

		public List<ContentItemStat> outside_of_game_mode_unlocked_content_item_stats = new List<ContentItemStat>();
		public List<ContentItemStat> outside_of_game_mode_acquired_content_item_stats = new List<ContentItemStat>();

		public List<ShopStat> shop_stats = new List<ShopStat>();

		public List<NewSurvivalGameMode.SurvivalGameModeRun> survival_game_mode_runs = new List<NewSurvivalGameMode.SurvivalGameModeRun>();
		public List<LocalVersusRunStat> local_versus_run_stats = new List<LocalVersusRunStat>();
		public List<JunkShootingRunStat> junk_shooting_run_stats = new List<JunkShootingRunStat>();
		public List<PuppetMastersRunStat> puppet_masters_run_stats = new List<PuppetMastersRunStat>();

		public List<SceneLoadTimeStat> outside_of_game_scene_load_time_stats = new List<SceneLoadTimeStat>();

		/// <summary>
		/// Stamps the session start in UTC when it is built. end_datetime is not set here.
		/// </summary>
		public PlaySessionStat()
		{
			start_datetime = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Builds a load-time record from the two scene names and timestamps and appends it to the
	/// current session's out-of-game list. Throws NullReferenceException if initializePlaySession
	/// has not run yet.
	/// </summary>
	public static void sceneWasLoaded( ObscuredString initial_scene, ObscuredString loaded_scene, DateTime start_datetime, DateTime end_datetime )
	{
		SceneLoadTimeStat scene_load_time = new SceneLoadTimeStat( initial_scene, loaded_scene, start_datetime, end_datetime );
		play_session_stat.outside_of_game_scene_load_time_stats.Add( scene_load_time );

		if ( null == initial_scene )
			return;
	}

	[System.Serializable]
	public class EarningStat
	{
		public ALTARIODateTime earned_datetime;
		public ObscuredInt base_amount_earned;
		public ObscuredFloat account_modifier;

		public StatisticRecorder.EarningMethod earning_method;

		public EarningStat( DateTime _earned_datetime, ObscuredInt _amount_earned, ObscuredFloat _account_modifier, StatisticRecorder.EarningMethod _earning_method )
		{
			earned_datetime = _earned_datetime;
			base_amount_earned = _amount_earned;
			account_modifier = _account_modifier;
			earning_method = _earning_method;
		}
	}

	[System.Serializable]
	public class ContentItemStat
	{
		public ALTARIODateTime earned_datetime;
		public ObscuredString name;

		public ContentItemStat()
		{
		}

		public ContentItemStat( DateTime the_earned_datetime, ObscuredString the_name )
		{
			earned_datetime = the_earned_datetime;
			name = the_name;
		}
	}

	[System.Serializable]
	public class ShopStat
	{
		public ALTARIODateTime start_datetime;
		public ALTARIODateTime end_datetime;
		public List<PurchaseStat> purchase_stats = new List<PurchaseStat>();

		/// <summary>
		/// Stamps the shop visit start in UTC. Purchases are added to purchase_stats afterwards,
		/// each carrying its own timestamp.
		/// </summary>
		public ShopStat()
		{
			start_datetime = DateTime.UtcNow;
		}
	}

	[System.Serializable]
	public class PurchaseStat
	{
		public ALTARIODateTime purchase_datetime;
		public ObscuredString name;
		public StatisticRecorder.CurrencyType currency_type;
		public ObscuredFloat base_cost;
		public ObscuredFloat sale_modifier;

		/// <summary>
		/// Records the purchase time as UTC now at construction, not as a value passed in by the
		/// caller.
		/// </summary>
		public PurchaseStat( ObscuredString the_name, StatisticRecorder.CurrencyType the_currency_type, ObscuredFloat the_base_cost, ObscuredFloat the_sale_modifier )
		{
			purchase_datetime = DateTime.UtcNow;
			name = the_name;
			currency_type = the_currency_type;
			base_cost = the_base_cost;
			sale_modifier = the_sale_modifier;
		}
	}

	[System.Serializable]
	public class GameModeRunStat
	{
		public ALTARIODateTime start_datetime;
		public ALTARIODateTime end_datetime;
		public GameModeCharacterStat player_stat;
		public List<SceneLoadTimeStat> scene_load_time_stats = new List<SceneLoadTimeStat>();
		public List<GiftGamingRoundStat> gift_gaming_round_stats = new List<GiftGamingRoundStat>();
	}

	/// <summary>
	/// Takes a snapshot of the account's current loadout. A missing fashion item is recorded as the
	/// string "None". The character and weapon are read without null checks, so both must already
	/// be owned and set.
	/// </summary>
	public static GameModeCharacterStat getAccountCharacterStat()
	{
		ObscuredString current_fashion_item_name;
		if ( FashionItemInventory.current_owned_fashion_item == null )
			current_fashion_item_name = "None";
		else
			current_fashion_item_name = FashionItemInventory.current_owned_fashion_item.name;
			
		GameModeCharacterStat the_new_game_mode_character_stat = new StatisticRecorder.GameModeCharacterStat( CharacterInventory.current_owned_character.name,
																											   current_fashion_item_name, 
																											   WeaponInventory.current_owned_weapon.name, 
																											   getAccountSkillStats() );
		return the_new_game_mode_character_stat;
	}

	/// <summary>
	/// Produces one SkillStat per entry in SkillInventory.skill_definitions, in that collection's
	/// enumeration order. It looks up owned_skills by the same key, so every defined skill needs an
	/// owned entry.
	/// </summary>
	public static List<SkillStat> getAccountSkillStats()
	{
		List<SkillStat> skill_stats = new List<SkillStat>();
		foreach ( KeyValuePair<ObscuredString, SkillInventory.SkillDefinition> pair in SkillInventory.skill_definitions )
		{
			SkillStat the_skill_stat = new SkillStat( pair.Value.name, 
													  SkillInventory.owned_skills[ pair.Key ].current_points,
													  pair.Value.max_points  ); 
			skill_stats.Add( the_skill_stat );
		}

		return skill_stats;
	}

	/// <summary>
	/// Always returns exactly four entries in this fixed order: Bullet Speed, Draw Speed, Accuracy,
	/// Fire Rate. Each entry pairs the AI's current value with its maximum from the skill sheet.
	/// </summary>
	public static List<SkillStat> getAIStatsWithScript( AI_SurvivalGameMode the_ai_script )
	{
		List<SkillStat> skill_stats = new List<SkillStat>();
		SkillStat the_skill_stat = new SkillStat( "Bullet Speed", 
												  the_ai_script.character_info.skill_sheet.projectile_speed.current_value, 
												  the_ai_script.character_info.skill_sheet.projectile_speed.max_value );
		skill_stats.Add( the_skill_stat );
		the_skill_stat = new SkillStat( "Draw Speed", 
										the_ai_script.character_info.skill_sheet.weapon_draw_speed.current_value, 
										the_ai_script.character_info.skill_sheet.weapon_draw_speed.max_value );
		skill_stats.Add( the_skill_stat );
		the_skill_stat = new SkillStat( "Accuracy", 
										the_ai_script.character_info.skill_sheet.accuracy.current_value, 
										the_ai_script.character_info.skill_sheet.accuracy.max_value );
		skill_stats.Add( the_skill_stat );
		the_skill_stat = new SkillStat( "Fire Rate", 
										the_ai_script.character_info.skill_sheet.fire_rate.current_value, 
										the_ai_script.character_info.skill_sheet.fire_rate.max_value );
		skill_stats.Add( the_skill_stat );
		return skill_stats;
	}

	[System.Serializable]
	public class SurvivalRunStat : GameModeRunStat
	{
		public List<SurvivalRoundStat> survival_round_stats = new List<SurvivalRoundStat>();

		public SurvivalRunStat()
		{
		}

		/// <summary>
		/// Start and end are both set to the same moment. The end is moved forward later through
		/// updateEndDateTime.
		/// </summary>
		public SurvivalRunStat( DateTime the_current_date_time, GameModeCharacterStat the_player_stat )
		{
			start_datetime = the_current_date_time;
			end_datetime = the_current_date_time;
			player_stat = the_player_stat;
		}

		/// <summary>
		/// Recomputed from the round lists on every read, so it reflects rounds added after
		/// construction.
		/// </summary>
		public ObscuredInt total_enemies_defeated
		{
			get
			{
				return getTotalNumberOfEnemiesDefeated();
			}
		}

		public ObscuredInt deul_tokens_earned
		{
			get
			{
				return getTotalDeulTokensEarned();
			}
		}

		public void updateEndDateTime( DateTime current_time )
		{
			end_datetime = current_time;
		}

		/// <summary>
		/// The local variable shares its name with the static counter on StatisticRecorder but is a
		/// separate value. In each round, spared AIs count only when they were not innocent, and
		/// every AI death counts. Example: 3 spare records with 1 innocent, plus 2 deaths, gives 2
		/// + 2 = 4.
		/// </summary>
		private int getTotalNumberOfEnemiesDefeated()
		{
			ObscuredInt total_enemies_defeated = 0;
			foreach ( SurvivalRoundStat the_survival_round_stat in survival_round_stats )
			{
				foreach ( SurvivalDeathStat the_survival_death_stat in the_survival_round_stat.ai_spare_stats )
				{
					if ( false == the_survival_death_stat.was_ai_innocent )
						total_enemies_defeated ++;
				}

				foreach ( SurvivalDeathStat the_survival_death_stat in the_survival_round_stat.ai_death_stats )
					total_enemies_defeated ++;
			}

			return total_enemies_defeated;
		}

		/// <summary>
		/// Each earning is scaled and truncated to an int on its own before summing. Example: two
		/// earnings of 15 at modifier 1.5 each give 22, so the total is 44 rather than 45.
		/// </summary>
		private int getTotalDeulTokensEarned()
		{
			ObscuredInt real_deul_tokens_earned = 0;
			foreach ( SurvivalRoundStat the_survival_round_stat in survival_round_stats )
				foreach ( EarningStat earning_stat in the_survival_round_stat.deul_token_earning_stats )
					real_deul_tokens_earned += (int)( (int)earning_stat.base_amount_earned * (float)earning_stat.account_modifier );

			return real_deul_tokens_earned;
		}
	}

	[System.Serializable]
	public class LocalVersusRunStat : GameModeRunStat
	{
		public List<LocalVersusRoundStat> local_versus_round_stats = new List<LocalVersusRoundStat>();

		/// <summary>
		/// Only the right player's loadout gets its own field here. The inherited player_stat is
		/// the other character snapshot on the run.
		/// </summary>
		public Player_LocalVersusGameMode.PlayerPosition winning_player_side;
		public GameModeCharacterStat right_player_stat;
	}

	[System.Serializable]
	public class JunkShootingRunStat : GameModeRunStat
	{
		public List<JunkShootingRoundStat> junk_shooting_round_stats = new List<JunkShootingRoundStat>();
	}

	[System.Serializable]
	public class PuppetMastersRunStat : GameModeRunStat
	{
		public List<PuppetMastersRoundStat> puppet_masters_round_stats = new List<PuppetMastersRoundStat>();
	}

	[System.Serializable]
	public class GameModeRoundStat
	{
		public ALTARIODateTime start_datetime;
		public ALTARIODateTime end_datetime;
		public ObscuredString scene_name;
		public List<EarningStat> deul_token_earning_stats = new List<EarningStat>();
		public List<EarningStat> experience_earning_stats = new List<EarningStat>();
		public List<ContentItemStat> unlocked_content_item_stats = new List<ContentItemStat>();
		public List<ContentItemStat> acquired_content_item_stats = new List<ContentItemStat>();
		public List<GameModeCharacterStat> ai_stats = new List<GameModeCharacterStat>();
		public List<BreakableDamageStat> breakable_damage_stats = new List<BreakableDamageStat>();
	}

	[System.Serializable]
	public class SurvivalRoundStat : GameModeRoundStat
	{
		public ObscuredFloat reaction_time;
		public List<SurvivalDeathStat> ai_spare_stats = new List<SurvivalDeathStat>();
		public List<SurvivalDeathStat> player_death_stats = new List<SurvivalDeathStat>();
		public List<SurvivalDeathStat> ai_death_stats = new List<SurvivalDeathStat>();

		/// <summary>
		/// Both constructors set reaction_time to -1 instead of 0, so it reads -1 until something
		/// assigns a real value.
		/// </summary>
		public SurvivalRoundStat()
		{
			reaction_time = -1.0f;
		}

		/// <summary>
		/// As with the run, start and end begin equal, and updateEndDateTime moves the end forward.
		/// </summary>
		public SurvivalRoundStat( DateTime current_time, ObscuredString the_scene_name )
		{
			start_datetime = current_time;
			end_datetime = current_time;
			scene_name = the_scene_name;
			reaction_time = -1.0f;
		}

		public void updateEndDateTime( DateTime current_time )
		{
			end_datetime = current_time;
		}
	}

	[System.Serializable]
	public class LocalVersusRoundStat : GameModeRoundStat
	{
		public List<LocalVersusDeathStat> left_player_death_stats = new List<LocalVersusDeathStat>();
		public List<LocalVersusDeathStat> right_player_death_stats = new List<LocalVersusDeathStat>();
	}

	[System.Serializable]
	public class JunkShootingRoundStat : GameModeRoundStat
	{
		public List<JunkShootingDeathStat> player_death_stats = new List<JunkShootingDeathStat>();
	}

	[System.Serializable]
	public class PuppetMastersRoundStat : GameModeRoundStat
	{
		public List<PuppetMastersDeathStat> player_death_stats = new List<PuppetMastersDeathStat>();
		public List<PuppetMastersDeathStat> ai_death_stats = new List<PuppetMastersDeathStat>();
	}

	[System.Serializable]
	public class GiftGamingRoundStat : GameModeRoundStat
	{
		/// <summary>
		/// Records the outcome of one gift-gaming round. These rounds are kept in
		/// GameModeRunStat.gift_gaming_round_stats.
		/// </summary>
		public ObscuredBool crate_was_broken;

		public GiftGamingRoundStat()
		{
		}

		public GiftGamingRoundStat( ObscuredBool was_crate_broken )
		{
			crate_was_broken = was_crate_broken;
		}
	}
	
	[System.Serializable]
	public class GameModeCharacterStat
	{
		public ObscuredString character_name;
		public ObscuredString fashion_item_name;
		public ObscuredString weapon_name;
		public List<SkillStat> skill_stats;

		/// <summary>
		/// skill_stats stays null under this constructor and the name-only one. Only the
		/// four-argument constructor assigns it.
		/// </summary>
		public GameModeCharacterStat()
		{
		}

		public GameModeCharacterStat( ObscuredString the_character_name )
		{
			character_name = the_character_name;
		}

		public GameModeCharacterStat( ObscuredString the_character_name, 
									  ObscuredString the_fashion_item_name, 
									  ObscuredString the_weapon_name, 
									  List<SkillStat> the_skill_stats )
		{
			character_name = the_character_name;
			fashion_item_name = the_fashion_item_name;
			weapon_name = the_weapon_name;
			// Keeps the caller's list reference, so any later changes to that list show up in this
			// snapshot.
			skill_stats = the_skill_stats;
		}
	}

	[System.Serializable]
	public class SkillStat
	{
		public ObscuredString name;
		public ObscuredInt current_value;
		public ObscuredInt max_value;

		public SkillStat()
		{
		}

		public SkillStat( ObscuredString the_name, 
						  ObscuredInt the_current_value,
						  ObscuredInt the_max_value )
		{
			name = the_name;
			current_value = the_current_value;
			max_value = the_max_value;
		}
	}

	[System.Serializable]
	public class GameModeDeathStat
	{
		public ALTARIODateTime datetime;
		public ObscuredString limb_hit;
		public GameModeCharacterStat killer_stat;
		public GameModeCharacterStat the_killed_stat;
	}

	[System.Serializable]
	public class SurvivalDeathStat : GameModeDeathStat
	{
		/// <summary>
		/// Read by SurvivalRunStat's enemy count: a spare record only counts as a defeated enemy
		/// when this flag is false.
		/// </summary>
		public ObscuredBool was_ai_innocent;
		public ObscuredBool ai_had_misfired;

		public SurvivalDeathStat()
		{
		}

		public SurvivalDeathStat( DateTime _datetime,
								  ObscuredString _limb_hit,
								  GameModeCharacterStat _killer_stat,
								  GameModeCharacterStat _the_killed_stat,
								  ObscuredBool _was_ai_innocent,
								  ObscuredBool _ai_had_misfired)
		{
			datetime = (ALTARIODateTime)_datetime;
			limb_hit = _limb_hit;
			killer_stat = _killer_stat;
			the_killed_stat = _the_killed_stat;
			was_ai_innocent = _was_ai_innocent;
			ai_had_misfired = _ai_had_misfired;
		}
	}

	public class LocalVersusDeathStat : GameModeDeathStat
	{
	}

	public class JunkShootingDeathStat : GameModeDeathStat
	{
	}

	public class PuppetMastersDeathStat : GameModeDeathStat
	{
	}

	[System.Serializable]
	public class BreakableDamageStat
	{
		public ObscuredString breakable_name;
		public ObscuredInt damage_taken;
		public ObscuredBool was_breakable_broken;

		public BreakableDamageStat()
		{
		}

		public BreakableDamageStat( ObscuredString _breakable_name,
									ObscuredInt _damage_taken,
									ObscuredBool _was_breakable_broken )
		{
			breakable_name = _breakable_name;
			damage_taken = _damage_taken;
			was_breakable_broken = _was_breakable_broken;
		}
	}


	/// <summary>
	/// Flat counters for the current run. They are separate from the session record tree, raised by
	/// the event methods below and zeroed by runEnd.
	/// </summary>
	public static ObscuredInt total_enemies_defeated = 0;
	public static ObscuredInt total_innocents_spared = 0;
	public static ObscuredInt total_deul_tokens_collected = 0;
	public static ObscuredInt total_experience_earned = 0;
	public static ObscuredInt total_objects_broken = 0;
	public static List<ObscuredFloat> reaction_times = new List<ObscuredFloat>();

	[System.Serializable]
	public class SceneLoadTimeStat
	{
		public ALTARIODateTime start_datetime;
		public ALTARIODateTime end_datetime;
		public ObscuredString start_scene_name;
		public ObscuredString end_scene_name;

		/// <summary>
		/// Converts both DateTime values to ALTARIODateTime on construction. ToString later
		/// subtracts them to get the duration.
		/// </summary>
		public SceneLoadTimeStat( ObscuredString _initial_scene,
								  ObscuredString _loaded_scene,
								  DateTime _start_datetime,
								  DateTime _end_datetime )
		{
			start_scene_name = _initial_scene;
			end_scene_name = _loaded_scene;
			start_datetime = (ALTARIODateTime)_start_datetime; 
			end_datetime = (ALTARIODateTime)_end_datetime;
		}

		/// <summary>
		/// A null end scene returns a fixed placeholder message. Otherwise the text is built from
		/// the TimeSpan's Minutes, Seconds and Milliseconds components, not its totals. Example:
		/// 2.05 s gives "2 seconds and 50 milliseconds". A zero or negative span leaves all three
		/// components at zero or below, which yields "No time at all!".
		/// </summary>
		public override string ToString()
		{
			if ( null == end_scene_name )
				return "Empty SceneLoadTime.";

			
			TimeSpan time_load_took = end_datetime.Subtract( start_datetime );
			ObscuredInt minutes = time_load_took.Minutes;
			ObscuredInt seconds = time_load_took.Seconds;
			ObscuredInt milliseconds = time_load_took.Milliseconds;

			ObscuredString the_time_string = "No time at all!";
			if (minutes > 0)
				the_time_string = minutes + " minutes, " + seconds + " seconds, and " + milliseconds + " milliseconds";
			else if (seconds > 0)
				the_time_string = seconds + " seconds and " + milliseconds + " milliseconds";
			else if (milliseconds > 0)
				the_time_string = milliseconds + " milliseconds";

			return "Loaded " + end_scene_name + " from " + start_scene_name + " in " + the_time_string;
		}
	}
	
	/// <summary>
	/// These accessors return the current run counters. They read zero after runEnd until new
	/// events arrive.
	/// </summary>
	public static ObscuredInt getEnemiesDefeated() { return total_enemies_defeated; }
	public static ObscuredInt getInnocentsSpared() { return total_innocents_spared; }
	public static ObscuredInt getDeulTokensCollected() { return total_deul_tokens_collected; }
	public static ObscuredInt getExperienceEarned() { return total_experience_earned; }
	public static ObscuredInt getObjectsBroken() { return total_objects_broken; }

	/// <summary>
	/// Zeroes every run counter. It assigns a new reaction-time list instead of clearing the old
	/// one, so any list reference obtained earlier keeps its old entries.
	/// </summary>
	public static void runEnd()
	{
		total_enemies_defeated = 0;
		total_innocents_spared = 0;
		total_deul_tokens_collected = 0;
		total_experience_earned = 0;
		total_objects_broken = 0;
		reaction_times = new List<ObscuredFloat>();
	}

	public static void enemyWasDefeated()
	{
		total_enemies_defeated ++;
	}

	public static void innocentWasSpared()
	{
		total_innocents_spared ++;
	}

	/// <summary>
	/// Adds the given amount as it is. Any account modifier must already be applied by the caller,
	/// since none is applied here.
	/// </summary>
	public static void deulTokensWereCollected( ObscuredInt token_amount )
	{
		total_deul_tokens_collected += token_amount;
	}

	public static void experienceWasEarned( ObscuredInt experience_amount )
	{
		total_experience_earned += experience_amount;
	}

	public static void breakableWasBroken()
	{
		total_objects_broken ++;
	}

	/// <summary>
	/// Appends one sample. The samples are averaged only when getAverageReactionTime is called.
	/// </summary>
	public static void addReactionTimeFloat( ObscuredFloat reaction_time )
	{
		ObscuredFloat reaction_time_temp = reaction_time;
		reaction_times.Add( reaction_time_temp );
	}

	/// <summary>
	/// Sums all samples and divides by their count. Example: 0.3 and 0.5 give 0.4. With no samples
	/// the division is float 0/0, which gives NaN instead of throwing.
	/// </summary>
	public static ObscuredFloat getAverageReactionTime()
	{
		ObscuredFloat average_reaction_time = 0;
		ObscuredFloat total_time = 0;
		for ( ObscuredInt i = 0; i < reaction_times.Count; i ++ )
		{
			total_time += reaction_times[ i ];
		}
		average_reaction_time = total_time / reaction_times.Count;

		return average_reaction_time;
	}
}
