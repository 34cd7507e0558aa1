/*
 * Runs a survival duel mode in which the player faces one or more AI characters per round and
 * every result is recorded into a run object that is added to the play-session statistics. The
 * base game mode drives the lifecycle through the overrides here: runStart creates the run,
 * roundStart creates either a duel round or a gift-gaming round, grabSceneObjects picks spawn
 * sides, and spawnCharacters builds the player and the queued enemies. Character events such as
 * aim, death, disarm, empty ammo and jam set ready_for_round_end. Update then runs a short
 * countdown, after which roundEndingTimer activates the next queued enemy, shows the round-over
 * UI, or shows the run-over UI. After roundStart, exactly one of current_survival_game_mode_round
 * and current_gift_gaming_round is non-null, and handlers that record into the duel round rely on
 * that.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NewSurvivalGameMode : NewGameMode {
	/// <summary>
	/// Bounds for the countdown of duel rounds before a gift-gaming round. Random.Range with ints
	/// excludes the maximum, so the countdown is drawn as 8 or 9.
	/// </summary>
	public const int MIN_ROUNDS_BEFORE_GIFT_GAMING = 8;
	public const int MAX_ROUNDS_BEFORE_GIFT_GAMING = 10;
	/// <summary>
	/// Ad-based continues granted per run. runStart resets this, and continueGameMode takes one
	/// away on every continue, including continues paid for with an extra life.
	/// </summary>
	public const int CONTINUE_COUNT = 2;
	/// <summary>
	/// Factor applied to every score component in calculateScore.
	/// </summary>
	public const int SCORE_MULTIPLER = 7;

	/// <summary>
	/// Loaded in Awake and instantiated above an innocent that raises its arm. The single live
	/// instance is tracked in currently_active_hearts_object and destroyed on innocent death or at
	/// round end.
	/// </summary>
	protected GameObject innocent_hearts_prefab = null;
	protected GameObject currently_active_hearts_object = null;
	/// <summary>
	/// Lives on a DontDestroyOnLoad object because each round loads a new scene. endGameMode
	/// destroys it.
	/// </summary>
	protected AudioSource boo_sound_audio_source = null;

	[Serializable]
	public class SurvivalGameModeRun : GameModeRun {
		public ObscuredInt continues_used;
		public ObscuredInt extra_lives_used;
		public List<SurvivalGameModeRound> survival_game_mode_rounds = new List<SurvivalGameModeRound>();
		public List<GiftGamingRound> gift_gaming_rounds = new List<GiftGamingRound>();

		/// <summary>
		/// onEnemyDeath and onInnocentDeath nudge this by ±1 during play, but calculateScore
		/// overwrites it with the weighted total.
		/// </summary>
		public ObscuredInt player_score = 0;
		public ObscuredInt reaction_time_score = 0;
		public ObscuredInt enemy_defeated_score = 0;
		public ObscuredInt innocents_spared_score = 0;
		public ObscuredInt tokens_score = 0;

		/// <summary>
		/// Example: an average reaction time of 0.25 s over 4 duel rounds gives a bonus of
		/// (1-0.25)*100+1 = 76, so the reaction score is 7*ceil(1.5*4*76) = 3192. With 3 enemies
		/// killed and 1 spared, enemies give 7*4*101 = 2828. One innocent spared gives 7*502 =
		/// 3514, and 100 tokens give 700, for a total of 10234.
		/// </summary>
		public void calculateScore() {
			ObscuredFloat reaction_time = getAverageReactionTime();
			float reaction_time_bonus_precent = ((1 - reaction_time) * 100) + 1;
			// getAverageReactionTime returns -1 when there are no positive samples. That case, and
			// any average of a second or more, falls back to a flat bonus of 1, so the reaction
			// score never goes negative.
			if (((float)reaction_time >= 1) || ((float)reaction_time < 0)) {
				reaction_time_bonus_precent = 1;
			}
			// Counts only duel rounds. Gift-gaming rounds are kept in a separate list and add
			// nothing here.
			reaction_time_score = SCORE_MULTIPLER * Mathf.CeilToInt(((float)(1.5) * (float)survival_game_mode_rounds.Count) * reaction_time_bonus_precent);
			// Killing and sparing an enemy are worth the same.
			enemy_defeated_score = SCORE_MULTIPLER * (getEnemiesDefeated() + getEnemiesSpared()) * 101;
			innocents_spared_score = SCORE_MULTIPLER * getInnocentsSpared() * 502;
			tokens_score = SCORE_MULTIPLER * getTotalTokensEarned();
			player_score = (int)(reaction_time_score + enemy_defeated_score + innocents_spared_score + tokens_score);
		}

		/// <summary>
		/// Totals enemy deaths across every duel round of the run.
		/// </summary>
		public ObscuredInt getEnemiesDefeated() {
			ObscuredInt enemies_defeated = 0;
			foreach(SurvivalGameModeRound round in survival_game_mode_rounds) {
				enemies_defeated += round.enemy_deaths.Count;
			}
			return enemies_defeated;
		}

		/// <summary>
		/// Totals enemies recorded as spared by enemyWasSpared across all duel rounds.
		/// </summary>
		public ObscuredInt getEnemiesSpared() {
			ObscuredInt enemies_spared = 0;
			foreach(SurvivalGameModeRound round in survival_game_mode_rounds) {
				enemies_spared += round.enemy_spares.Count;
			}
			return enemies_spared;
		}

		/// <summary>
		/// Totals innocents the player let live across all duel rounds.
		/// </summary>
		public ObscuredInt getInnocentsSpared() {
			ObscuredInt innocents_spared = 0;
			foreach(SurvivalGameModeRound round in survival_game_mode_rounds) {
				innocents_spared += round.innocent_spares.Count;
			}
			return innocents_spared;
		}

		/// <summary>
		/// Adds the per-round token earnings of every duel round to the run-level
		/// deul_token_earnings list inherited from GameModeRun.
		/// </summary>
		public ObscuredInt getTotalTokensEarned() {
			ObscuredInt tokens = 0;
			foreach(SurvivalGameModeRound round in survival_game_mode_rounds) {
				foreach(DeulToken.Earning earning in round.deul_token_earnings) {
					tokens += earning.deul_token_value;
				}
			}
			foreach(DeulToken.Earning earning in deul_token_earnings) {
				tokens += earning.deul_token_value;
			}
			return tokens;
		}

		/// <summary>
		/// Same two-level sum as getTotalTokensEarned, but over experience earnings.
		/// </summary>
		public ObscuredInt getTotalExperienceEarned() {
			ObscuredInt experience = 0;
			foreach(SurvivalGameModeRound round in survival_game_mode_rounds) {
				foreach(Experience.Earning earning in round.experience_earnings) {
					experience += earning.experience_amount;
				}
			}
			foreach(Experience.Earning earning in experience_earnings) {
				experience += earning.experience_amount;
			}
			return experience;
		}

		/// <summary>
		/// Averages only positive samples. For example, samples of 0.3, 0 and 0.5 give (0.3+0.5)/2
		/// = 0.4. With no positive sample it returns -1, which callers treat as "no data".
		/// </summary>
		public ObscuredFloat getAverageReactionTime() {
			ObscuredFloat average_reaction_time = 0.0f;
			ObscuredInt number_of_reaction_times = 0;
			foreach(SurvivalGameModeRound round in survival_game_mode_rounds) {
				foreach(ObscuredFloat reaction_time in round.reaction_times) {
					if ((float)reaction_time > 0.0f) {
						number_of_reaction_times++;
						average_reaction_time += reaction_time;
					}
				}
			}
			if (number_of_reaction_times > 0) {
				average_reaction_time = (float)average_reaction_time / number_of_reaction_times;
			}else{
				average_reaction_time = -1.0f;
			}
			return average_reaction_time;
		}
	}

	[Serializable]
	public class SurvivalGameModeRound : GameModeRound {
		/// <summary>
		/// Filled by onPlayerStartAim when the player aims after a non-innocent enemy has aimed.
		/// </summary>
		public List<ObscuredFloat> reaction_times = new List<ObscuredFloat>();
		public List<New_BaseCharacter.HealthModifyingInfo> player_deaths = new List<New_BaseCharacter.HealthModifyingInfo>();
		public List<New_BaseCharacter.HealthModifyingInfo> enemy_deaths = new List<New_BaseCharacter.HealthModifyingInfo>();
		public List<New_BaseCharacter.HealthModifyingInfo> innocent_deaths = new List<New_BaseCharacter.HealthModifyingInfo>();
		public List<New_BaseCharacter.Spare> enemy_spares = new List<New_BaseCharacter.Spare>();
		public List<New_BaseCharacter.Spare> innocent_spares = new List<New_BaseCharacter.Spare>();
	}

	/// <summary>
	/// The run started by runStart. Handlers assume it is set for the whole run.
	/// </summary>
	protected SurvivalGameModeRun current_survival_game_mode_run = null;
	/// <summary>
	/// Null during gift-gaming rounds and between rounds, which is how handlers tell the two kinds
	/// of round apart.
	/// </summary>
	protected SurvivalGameModeRound current_survival_game_mode_round = null;
	protected GiftGamingRound current_gift_gaming_round = null;

	/// <summary>
	/// Seconds between the event that ends a duel and the follow-up action in roundEndingTimer.
	/// </summary>
	protected ObscuredFloat duration_before_round_end = 2.0f;

	/// <summary>
	/// Accumulates Time.deltaTime while reaction_timer_on is true. It is reset to zero at
	/// roundStart and when the next enemy is activated.
	/// </summary>
	protected ObscuredFloat reaction_timer;
	protected ObscuredBool reaction_timer_on;
	/// <summary>
	/// Countdown used by roundEndingTimer. roundStart sets it to zero for gift rounds, so they end
	/// on the first frame after becoming ready.
	/// </summary>
	protected ObscuredFloat timer_before_round_end;

	protected ObscuredInt player_ad_based_continues;
	/// <summary>
	/// Decremented on each duel round. When it reaches zero or below, the next round outside the
	/// truck scenes becomes a gift-gaming round.
	/// </summary>
	protected ObscuredInt rounds_before_gift_gaming;
	/// <summary>
	/// Counts jams since the player last aimed legitimately. At two or more, the run-over screen
	/// shows a warning and the count is cleared.
	/// </summary>
	protected ObscuredInt consecutive_player_weapon_jams;

	/// <summary>
	/// Unused enemy character names for the current round. spawnCharacters removes each name as it
	/// is used so enemies don't repeat, and refills the list once it is empty.
	/// </summary>
	protected List<ObscuredString> available_character_names = new List<ObscuredString>();

	protected Transform player_spawn_point;
	protected Transform enemy_spawn_point;
	protected Transform extra_enemy_spawn_point;

	/// <summary>
	/// Enemy queue for the current duel round. Index 0 is the active enemy. Handlers that end a
	/// duel switch on index 1 so the next enemy is visible during the countdown.
	/// </summary>
	protected List<AI_ShootingType> enemy_scripts = new List<AI_ShootingType>();

	public AI_ShootingType current_active_enemy_script;
	public New_Player_ShootingType player_script;

	/// <summary>
	/// Set by grabSceneObjects. The truck scenes read it to assign left and right character
	/// objects.
	/// </summary>
	public ObscuredBool is_player_left = true;
	/// <summary>
	/// Set when the player jams. Once it is set, startReactionTimer returns early.
	/// </summary>
	public ObscuredBool stop_timer_forever = false;

	/// <summary>
	/// Runs before any round: it loads the hearts prefab, creates the boo sound, and gives the
	/// object tagged Ground a VelocityTracker and a DamageInfo of cause Environment with damage
	/// 10000.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		innocent_hearts_prefab = Resources.Load<GameObject>("InnocentsLove");

		GameObject boo_sound_object = GameObject.Instantiate(Resources.Load<GameObject>("BooSound"));
		GameObject floor = GameObject.FindGameObjectWithTag("Ground");
		if (floor) {
			floor.AddComponent<VelocityTracker>();
			DamageInfo floor_damage_info = floor.AddComponent<DamageInfo>();
			floor_damage_info.cause = New_BaseCharacter.CauseOfHealthModificationType.Environment;
			floor_damage_info.damage = 10000;
			floor_damage_info.who_created_me = new New_BaseCharacter.CharacterInfo() {
				name = "God"
			};
		}
		
		// Keeps the boo sound alive through the per-round scene loads.
		DontDestroyOnLoad(boo_sound_object);
		boo_sound_audio_source = (AudioSource)boo_sound_object.GetComponent<AudioSource>();

		currently_active_hearts_object = null;
		consecutive_player_weapon_jams = 0;
	}

	/// <summary>
	/// Clears both round references and marks the mode as Survival.
	/// </summary>
	protected override void initializeGameMode() {
		base.initializeGameMode();

		current_survival_game_mode_run = null;
		current_survival_game_mode_round = null;

		game_mode_type = GameModeType.Survival;

	}

	/// <summary>
	/// Does nothing until both the run and the round have started. It then advances the timers and
	/// refreshes the overlay every frame.
	/// </summary>
	protected override void Update() {
		base.Update();
		
		if (!run_has_started) { return; }
		if (!round_has_started) { return; }

		if (Input.GetKeyDown("j")) {
		}

		if (Input.GetKeyDown("k")) {
		}

		timers();
		updateUI();
	}

	/// <summary>
	/// The round-ending countdown runs only once an event has marked the duel as finished. The
	/// reaction timer runs independently.
	/// </summary>
	protected void timers() {
		if (ready_for_round_end) {
			roundEndingTimer();
		}

		if (reaction_timer_on) {
			reaction_timer += Time.deltaTime;
		}
	}

	/// <summary>
	/// When the countdown expires, it first clears the ready flag and rearms the timer so the
	/// branch below runs once per event. A player death leads to the run-over UI. If more enemies
	/// are queued, a still-living current enemy is recorded as spared and the next one is
	/// activated. If this was the last enemy, a spare is recorded if it lives and the round-over UI
	/// follows.
	/// </summary>
	protected void roundEndingTimer() {
		if (timer_before_round_end > 0) {
			timer_before_round_end -= Time.deltaTime;
		}else{
			ready_for_round_end = false;
			timer_before_round_end = duration_before_round_end;
			if (ready_for_run_end) {
				enableRunOverUI();
			}else{
				if (enemy_scripts.Count > 1) {
					if (!current_active_enemy_script.is_dead) {
						enemyWasSpared();
					}
					activateNextEnemy();
				}else{
					if (!ready_for_run_end) {
						// Gift rounds have no enemy, so current_active_enemy_script is null here.
						// The null check lets them go straight to the round-over UI.
						if (current_active_enemy_script != null && !current_active_enemy_script.is_dead) {
							enemyWasSpared();
						}
						enableRoundIsOverUI();
					}
				}
			}
		}
	}

	/// <summary>
	/// Pushes the live reaction timer and ammo count to the overlay each frame. It shows 0 ammo
	/// when the held item is not a New_Weapon.
	/// </summary>
	protected void updateUI() {
		if (player_script == null) {
			return;
		}
		NewSurvivalGameModeOverlayUI ui = overlay_ui_object.GetComponent<NewSurvivalGameModeOverlayUI>();
		ui.setReactionTimerText(reaction_timer);
		if (player_script.handheld_item_script is New_Weapon) {
			ui.setAmmoCountText(((New_Weapon)player_script.handheld_item_script).current_ammo_count);
		}else{
			ui.setAmmoCountText(0);
		}
	}

	/// <summary>
	/// Instantiates the overlay, round-over and run-over UI prefabs hidden, and subscribes this
	/// mode's handlers to their buttons.
	/// </summary>
	protected override void loadUI() {
		base.loadUI();

		overlay_ui_object = (GameObject)GameObject.Instantiate(Resources.Load("NewSurvivalGameModeOverlayUI") as GameObject);
		overlay_ui_object.SetActive(false);

		round_over_ui_object = (GameObject)GameObject.Instantiate(Resources.Load("SurvivalGameModeRoundOverUI") as GameObject);
		round_over_ui_object.GetComponent<SurvivalGameModeRoundOverUI>().onButtonPress += onTapToContinue;
		round_over_ui_object.SetActive(false);

		run_over_ui_object = (GameObject)GameObject.Instantiate(Resources.Load("SurvivalGameModeRunOverUI") as GameObject);
		run_over_ui_object.GetComponent<SurvivalGameModeRunOverUI>().onAdContinueTriggered += onRewardedVideoContinueTriggered;
		run_over_ui_object.GetComponent<SurvivalGameModeRunOverUI>().onExtraLifeContinueTriggered += onExtraLifeContinueTriggered;
		run_over_ui_object.GetComponent<SurvivalGameModeRunOverUI>().onRestartTriggered += onRestartTriggered;
		run_over_ui_object.GetComponent<SurvivalGameModeRunOverUI>().onQuitTriggered += onQuitTriggered;
		run_over_ui_object.SetActive(false);
	}

	/// <summary>
	/// Each new level is a random survival scene.
	/// </summary>
	protected override void loadNextLevel() {
		base.loadNextLevel();

		ALTARIOSceneManager.loadRandomScene(GameModeType.Survival, true);
	}

	/// <summary>
	/// In gift rounds the player always spawns left and the crate spawns at the right point.
	/// Otherwise, a random roll below the difficulty's chance_of_player_side_switch swaps the
	/// sides. For example, with a chance of 0.3 and a roll of 0.2, the player spawns on the right.
	/// </summary>
	protected override void grabSceneObjects() {
		base.grabSceneObjects();

		if (current_gift_gaming_round != null) {
			player_spawn_point = GameObject.Find("LeftCharacterSpawnPoint").transform;
			enemy_spawn_point = GameObject.Find("RightCharacterSpawnPoint").transform;
			return;
		}

		ObscuredFloat player_side = UnityEngine.Random.Range(0.0f, 1.0f);
		ObscuredBool should_spawn_extra_enemy_spawn_point = true;
		ObscuredBool should_use_normal_camera = true;
		// These scenes have no extra enemy spawn point, so extra_enemy_spawn_point is only looked
		// up in other scenes.
		if (SceneManager.GetActiveScene().name == "Dubai") {
			should_spawn_extra_enemy_spawn_point = false;
		}

		if (SceneManager.GetActiveScene().name == "TruckNight") {
			should_spawn_extra_enemy_spawn_point = false;
			should_use_normal_camera = false;
		}

		if (SceneManager.GetActiveScene().name == "TruckDay") {
			should_spawn_extra_enemy_spawn_point = false;
			should_use_normal_camera = false;
		}

		if ((float)player_side < (float)SurvivalDifficultyModifierInformation.current_survival_difficulty_modifier_definition.chance_of_player_side_switch) {
			enemy_spawn_point = GameObject.Find("LeftCharacterSpawnPoint").transform;
			player_spawn_point = GameObject.Find("RightCharacterSpawnPoint").transform;
			is_player_left = false;
			if (should_spawn_extra_enemy_spawn_point) {
				extra_enemy_spawn_point = GameObject.Find("ExtraRightCharacterSpawnPoint").transform;
			}
		}else{
			player_spawn_point = GameObject.Find("LeftCharacterSpawnPoint").transform;
			enemy_spawn_point = GameObject.Find("RightCharacterSpawnPoint").transform;
			is_player_left = true;
			if (should_spawn_extra_enemy_spawn_point) {
				extra_enemy_spawn_point = GameObject.Find("ExtraLeftCharacterSpawnPoint").transform;
			}
		}
	}

	/// <summary>
	/// Breakables and tokens are placed only in duel rounds. Gift rounds get just the crate from
	/// spawnCharacters.
	/// </summary>
	protected override void spawnGameModeObjects() {
		base.spawnGameModeObjects();

		if (current_survival_game_mode_round != null) {
			spawnBreakables_OLD();
			spawnDeulTokens_OLD();
		}
	}

	protected override void onSceneFinishedLoading(ALTARIOSceneManager.SceneLoad scene_load) {
		base.onSceneFinishedLoading(scene_load);
	}

	/// <summary>
	/// Creates the run record, adds it to the session statistics right away, and binds it to the
	/// run-over UI so that screen reads the same object as it is filled in.
	/// </summary>
	protected override void runStart() {
		base.runStart();

		player_ad_based_continues = CONTINUE_COUNT;

		current_survival_game_mode_run = new SurvivalGameModeRun();
		current_survival_game_mode_run.start_datetime = DateTime.UtcNow;
		current_survival_game_mode_run.end_datetime = current_survival_game_mode_run.start_datetime;
		current_survival_game_mode_run.new_player_stat = Account.getAccountNewCharacterInfo();
		StatisticRecorder.play_session_stat.survival_game_mode_runs.Add(current_survival_game_mode_run);

		ready_for_run_end = false;

		SurvivalDifficultyModifierInformation.setUpDifficultyCurve();

		run_over_ui_object.GetComponent<SurvivalGameModeRunOverUI>().setGameModeRun(current_survival_game_mode_run);

		// Draws 8 or 9, because the int maximum is excluded.
		rounds_before_gift_gaming = UnityEngine.Random.Range(MIN_ROUNDS_BEFORE_GIFT_GAMING, MAX_ROUNDS_BEFORE_GIFT_GAMING);
	}

	/// <summary>
	/// Picks the round type before calling base.roundStart, then clears the ready flag and the
	/// reaction timer after the base call.
	/// </summary>
	protected override void roundStart() {
		ready_for_run_end = false;

		current_survival_game_mode_run.scene_load_times.Add(ALTARIOSceneManager.current_scene_load);
		
		// Trace: the countdown starts at 8 and is decremented by duel rounds 1 to 8, reaching 0.
		// Round 9 then becomes the gift round. In a truck scene the countdown keeps dropping below
		// zero, and the gift round moves to the next non-truck round.
		if (rounds_before_gift_gaming <= 0 && SceneManager.GetActiveScene().name != "TruckNight" && SceneManager.GetActiveScene().name != "TruckDay") {
			rounds_before_gift_gaming = UnityEngine.Random.Range(MIN_ROUNDS_BEFORE_GIFT_GAMING, MAX_ROUNDS_BEFORE_GIFT_GAMING);
			
			is_gift_gaming_round = true;
			current_survival_game_mode_round = null;

			current_gift_gaming_round = new GiftGamingRound();
			current_gift_gaming_round.start_datetime = DateTime.UtcNow;
			current_gift_gaming_round.end_datetime = current_gift_gaming_round.start_datetime;
			current_gift_gaming_round.scene_name = SceneManager.GetActiveScene().name;

			current_survival_game_mode_run.gift_gaming_rounds.Add(current_gift_gaming_round);

			timer_before_round_end = 0.0f;
		}else{
			rounds_before_gift_gaming--;

			current_gift_gaming_round = null;
		
			current_survival_game_mode_round = new SurvivalGameModeRound();
			current_survival_game_mode_round.start_datetime = DateTime.UtcNow;
			current_survival_game_mode_round.end_datetime = current_survival_game_mode_round.start_datetime;
			current_survival_game_mode_round.scene_name = SceneManager.GetActiveScene().name;

			current_survival_game_mode_run.survival_game_mode_rounds.Add(current_survival_game_mode_round);

			// The difficulty definition is chosen by the number of duel rounds so far, including
			// this one.
			SurvivalDifficultyModifierInformation.setCurrentSurvivalDifficultyModifierDefinition(current_survival_game_mode_run.survival_game_mode_rounds.Count);
			SurvivalDifficultyModifierInformation.rollForAndSpawnDifficultyObjects();

			// Duel rounds wait the full duration after their ending event.
			timer_before_round_end = duration_before_round_end;

		}

		base.roundStart();

		ready_for_round_end = false;
		reaction_timer = 0.0f;
		reaction_timer_on = false;

		// Shows the duel-round count, so gift rounds do not advance the displayed number.
		overlay_ui_object.GetComponent<NewSurvivalGameModeOverlayUI>().setCurrentDuelNumberText(current_survival_game_mode_run.survival_game_mode_rounds.Count);

	}

	/// <summary>
	/// Sets the difficulty definition for the current duel count before the base preparation runs.
	/// Gift rounds keep the previous definition.
	/// </summary>
	protected override void prepareLevel() {
		if (current_survival_game_mode_round != null) {
			SurvivalDifficultyModifierInformation.setCurrentSurvivalDifficultyModifierDefinition(current_survival_game_mode_run.survival_game_mode_rounds.Count);
		}
		base.prepareLevel();
	}

	/// <summary>
	/// Builds the player from the owned character prefab, then the enemy queue for duel rounds or
	/// the gift crate for gift rounds. Finally it sets up the truck scene cameras.
	/// </summary>
	protected override void spawnCharacters() {
		base.spawnCharacters();
		
		available_character_names = CharacterInventory.getUnlockedCharacterNamesNotAccountSelected();
	
		CharacterManager.clearCharacterScripts();

		GameObject player_object = (GameObject)GameObject.Instantiate(CharacterInventory.current_owned_character_prefab);
		player_script = player_object.AddComponent<New_Player_ShootingType>();
		CharacterManager.new_player_characters.Add(player_script);

		player_object.AddComponent<VelocityTracker>();
		DamageInfo player_damage_info = player_object.AddComponent<DamageInfo>();
		player_damage_info.cause = New_BaseCharacter.CauseOfHealthModificationType.Limb;
		player_damage_info.damage = 1000;
		player_damage_info.who_created_me = player_script.character_info;

		player_object.AddComponent<New_CharacterSpeech>();

		if (FashionItemInventory.current_owned_fashion_item != null) {
			player_script.changeFashionItem(FashionItemInventory.current_owned_fashion_item.clean_name);
		}

		// The character prefabs carry components for other game modes. These are removed so that
		// only the shooting-type script added above drives the character.
		GameObject.DestroyImmediate(player_object.GetComponent<Player_SurvivalGameMode>());
		GameObject.DestroyImmediate(player_object.GetComponent<AI_SurvivalGameMode>());

		GameObject.DestroyImmediate(player_object.GetComponent<Player_PuppetMastersGameMode>());
		GameObject.DestroyImmediate(player_object.GetComponent<AI_PuppetMastersGameMode>());

		GameObject.DestroyImmediate(player_object.GetComponent<Player_LocalVersusGameMode>());
		GameObject.DestroyImmediate(player_object.GetComponent<Player_JunkShootingGameMode>());

		GameObject.DestroyImmediate(player_object.GetComponent<Player_TutorialGameMode>());
		GameObject.DestroyImmediate(player_object.GetComponent<AI_TutorialGameMode>());

		player_script.enabled = true;
		player_script.onDeath += onPlayerDeath;
		player_script.onStartAim += onPlayerStartAim;
		player_script.onDisarmed += onPlayerDisarmed;
		player_script.onRunOutOfAmmo += onPlayerRunOutOfAmmo;
		player_script.onScriptStart += onPlayerScriptStart;
		player_script.onHasJammedWeapon += onPlayerHasJammedWeapon;

		// Toggling the object off and on makes Unity run OnDisable and OnEnable on the newly added
		// components.
		player_object.SetActive(false);
		player_object.SetActive(true);

		player_script.gameObject.transform.position = player_spawn_point.transform.position;

		if (WeaponInventory.current_owned_weapon_prefab != null) {
			player_script.instantiateHandheldItem(WeaponInventory.current_owned_weapon_prefab);
		}

		player_script.idle();

		if (current_survival_game_mode_round != null) {
			// Stays false until an enemy aims (onEnemyStartAim), which is what lets
			// onPlayerStartAim tell a legitimate reaction from an early one.
			player_script.allowed_to_fire = false;

			ObscuredBool first_round_protection = true;
			if (SceneManager.GetActiveScene().name == "Dubai" || SceneManager.GetActiveScene().name == "TruckNight" || SceneManager.GetActiveScene().name == "TruckDay") {
				first_round_protection = false;
			}else{
				first_round_protection = true;
			}

			// Dubai and the truck scenes turn off first-round protection when asking the
			// difficulty settings how many enemies to spawn.
			ObscuredInt enemies_to_spawn = SurvivalDifficultyModifierInformation.numberOfEnemiesToSpawn(first_round_protection);

			while(enemies_to_spawn > 0){
				enemies_to_spawn--;

				// A random name from those not yet used this round. After the list is emptied, it
				// is refilled, so long queues can repeat characters.
				ObscuredInt enemy_index = UnityEngine.Random.Range(0, available_character_names.Count);

				player_object = (GameObject)GameObject.Instantiate(Resources.Load(available_character_names[enemy_index]) as GameObject);
				current_active_enemy_script = player_object.AddComponent<AI_ShootingType>();

				player_object.AddComponent<VelocityTracker>();
				DamageInfo enemy_damage_info = player_object.AddComponent<DamageInfo>();
				enemy_damage_info.cause = New_BaseCharacter.CauseOfHealthModificationType.Limb;
				enemy_damage_info.damage = 1000;
				enemy_damage_info.who_created_me = current_active_enemy_script.character_info;

				player_object.AddComponent<New_CharacterSpeech>();

				current_active_enemy_script.changeFashionItem(FashionItemInventory.DEFAULT_CHARACTER_FASHION_ITEMS[available_character_names[enemy_index]]);

				enemy_scripts.Add(current_active_enemy_script);
				available_character_names.Remove(available_character_names[enemy_index]);
				
				HandheldItem_HACK handheld_weapon = player_object.GetComponent<HandheldItem_HACK>();
				current_active_enemy_script.instantiateHandheldItem(handheld_weapon.handheld_item_prefab);
				
				CharacterManager.new_ai_characters.Add(current_active_enemy_script);
				if (available_character_names.Count < 1) {
					available_character_names = CharacterInventory.getUnlockedCharacterNamesNotAccountSelected();
				}

				GameObject.DestroyImmediate(player_object.GetComponent<Character_ShootingType>());

				GameObject.DestroyImmediate(player_object.GetComponent<Player_SurvivalGameMode>());
				GameObject.DestroyImmediate(player_object.GetComponent<Player_PuppetMastersGameMode>());
				GameObject.DestroyImmediate(player_object.GetComponent<AI_PuppetMastersGameMode>());
				GameObject.DestroyImmediate(player_object.GetComponent<AI_SurvivalGameMode>());

				GameObject.DestroyImmediate(player_object.GetComponent<Player_LocalVersusGameMode>());
				GameObject.DestroyImmediate(player_object.GetComponent<Player_JunkShootingGameMode>());

				GameObject.DestroyImmediate(player_object.GetComponent<Player_TutorialGameMode>());
				GameObject.DestroyImmediate(player_object.GetComponent<AI_TutorialGameMode>());

				current_active_enemy_script.enabled = true;
				current_active_enemy_script.targeted_player_script = player_script;

				ObscuredFloat roll = UnityEngine.Random.Range(0.0f, 1.0f);
				// Each enemy independently rolls for innocence. Innocents report raising an arm
				// and dying through the innocent handlers, while hostile ones report disarm and
				// death through the enemy handlers. Both kinds share the handlers subscribed
				// below.
				if ((float)roll < (float)SurvivalDifficultyModifierInformation.current_survival_difficulty_modifier_definition.chance_of_ai_innocence) {
					current_active_enemy_script.is_innocent = true;
					current_active_enemy_script.onStartAim += onInnocentRaisedArm;
					current_active_enemy_script.onDeath += onInnocentDeath;
				}else{
					current_active_enemy_script.onDisarmed += onEnemyDisarmed;
					current_active_enemy_script.onDeath += onEnemyDeath;
				}
				current_active_enemy_script.onStartAim += onEnemyStartAim;
				current_active_enemy_script.onRunOutOfAmmo += onEnemyRunOutOfAmmo;
				current_active_enemy_script.onScriptStart += onEnemyScriptStart;
				current_active_enemy_script.onHasJammedWeapon += onEnemyHasJammedWeapon;

				// Odd queue positions (1st, 3rd…) use the main enemy spawn point. Even positions
				// use the extra point and get a 0.1 s aim countdown.
				if (enemy_scripts.Count % 2 == 1) {
					current_active_enemy_script.gameObject.transform.position = enemy_spawn_point.transform.position;
				}else{
					current_active_enemy_script.gameObject.transform.position = extra_enemy_spawn_point.transform.position;
					current_active_enemy_script.aim_countdown_timer = 0.1f;
				}

				// Every queued enemy starts inactive. Only the first is switched on below, and the
				// others are switched on one at a time by the event handlers.
				current_active_enemy_script.gameObject.SetActive(false);
			}

			current_active_enemy_script = enemy_scripts[0];
			current_active_enemy_script.gameObject.SetActive(true);
		}

		// The gift crate sits at the enemy spawn point, and the player's weapon gets infinite ammo
		// so they can keep shooting at it. Breaking it leads to an interstitial ad.
		if (current_gift_gaming_round != null) {
			GameObject breakable_giftbox_object = (GameObject)GameObject.Instantiate(Resources.Load("Breakables/BreakableGiftBox"));
			breakable_giftbox_object.GetComponent<Breakable>().enabled = false;
			breakable_giftbox_object.GetComponent<New_Breakable>().enabled = true;
			breakable_giftbox_object.GetComponent<New_Breakable>().onBreakableBroken += onGiftGamingCrateBroken;
			New_Weapon player_weapon = player_script.handheld_item_script as New_Weapon;
			if (player_weapon != null) {
				player_weapon.has_infinite_ammo = true;
			}
			breakable_giftbox_object.transform.position = enemy_spawn_point.transform.position;
		}

		// Gift rounds never start in the truck scenes, so a queued enemy is always present here.
		// The camera frames both pelvises, and the scene script is told which character is on
		// which side.
		if (SceneManager.GetActiveScene().name == "TruckDay") {
			camera_state_machine.changeToFollowTwoObjectsState(player_script.limbs[New_BaseCharacter.LimbType.Pelvis], current_active_enemy_script.limbs[New_BaseCharacter.LimbType.Pelvis]);
			TruckDayScene current_scene = GameObject.FindObjectOfType<TruckDayScene>();
			if (is_player_left) {
				current_scene.left_character_object = player_script.gameObject;
				current_scene.right_character_object = enemy_scripts[0].gameObject;
			}else{
				current_scene.right_character_object = player_script.gameObject;
				current_scene.left_character_object = enemy_scripts[0].gameObject;
			}
		}

		if (SceneManager.GetActiveScene().name == "TruckNight") {
			camera_state_machine.changeToFollowTwoObjectsState(player_script.limbs[New_BaseCharacter.LimbType.Pelvis], current_active_enemy_script.limbs[New_BaseCharacter.LimbType.Pelvis]);
			TruckNightScene current_scene = GameObject.FindObjectOfType<TruckNightScene>();
			if (is_player_left) {
				current_scene.left_character_object = player_script.gameObject;
				current_scene.right_character_object = enemy_scripts[0].gameObject;
			}else{
				current_scene.right_character_object = player_script.gameObject;
				current_scene.left_character_object = enemy_scripts[0].gameObject;
			}
		}
	}

	/// <summary>
	/// Adds the experience bar to the base overlay. destroyUI hides it again.
	/// </summary>
	protected override void enableOverlayUI() {
		base.enableOverlayUI();

		UIManager.displayExperienceBar();
	}

	protected void spawnBreakables() {

	}

	protected void spawnDeulTokens() {

	}

	/// <summary>
	/// Clears difficulty objects before the base round end. It then stamps end times, drops both
	/// round references, and removes any leftover hearts.
	/// </summary>
	protected override void roundEnd() {
		SurvivalDifficultyModifierInformation.clearDifficultyObjects();
		base.roundEnd();

		if (current_survival_game_mode_round != null) {
			current_survival_game_mode_round.end_datetime = DateTime.UtcNow;
			current_survival_game_mode_round = new SurvivalGameModeRound();
			current_survival_game_mode_round = null;
		}
		
		if (current_gift_gaming_round != null) {
			current_gift_gaming_round.end_datetime = DateTime.UtcNow;
			current_gift_gaming_round = new NewGameMode.GiftGamingRound();
			current_gift_gaming_round = null;
		}

		if (currently_active_hearts_object != null) {
			Destroy(currently_active_hearts_object);
			currently_active_hearts_object = null;
		}

		// The run end time is refreshed every round, so a run left mid-way still holds the time of
		// its last finished round.
		current_survival_game_mode_run.end_datetime = DateTime.UtcNow;
	}

	protected override void runEnd() {
		base.runEnd();

		current_survival_game_mode_run.end_datetime = DateTime.UtcNow;
	}

	/// <summary>
	/// Drops references to scene objects and clears the enemy queue and name pool, so the next
	/// scene starts from empty lists.
	/// </summary>
	protected override void letGoOfSceneObjects() {
		base.letGoOfSceneObjects();

		player_spawn_point = null;
		enemy_spawn_point = null;
		extra_enemy_spawn_point = null;
		player_script = null;
		available_character_names.Clear();
		enemy_scripts.Clear();
		current_active_enemy_script = null;
	}

	protected override void restartGameMode() {
		base.restartGameMode();
	}

	/// <summary>
	/// Spends one ad continue and records the continue on the run. An interstitial counter of 0 or
	/// 1 is raised to 2, so no interstitial comes right after continuing.
	/// </summary>
	protected override void continueGameMode() {
		player_ad_based_continues -= 1;
		current_survival_game_mode_run.continues_used += 1;
		if (Account.levels_till_next_interstitial == 0 || Account.levels_till_next_interstitial == 1) {
			Account.levels_till_next_interstitial = 2;
		}
		base.continueGameMode();
	}

	protected override void cleanUpGameMode() {
		base.cleanUpGameMode();
	}

	protected override void destroyUI() {
		base.destroyUI();

		UIManager.hideExperienceBar();
	}

	/// <summary>
	/// Duel rounds record the earning and update the overlay count. Gift rounds only record it on
	/// the gift round.
	/// </summary>
	protected override void onDeulTokenCollected(DeulToken.Earning the_earning) {
		base.onDeulTokenCollected(the_earning);

		if (current_survival_game_mode_round != null) {
			current_survival_game_mode_round.deul_token_earnings.Add(the_earning);
			overlay_ui_object.GetComponent<NewSurvivalGameModeOverlayUI>().increaseDeulTokensNumberText(the_earning.deul_token_value);
		}

		if (current_gift_gaming_round != null) {
			current_gift_gaming_round.deul_token_earnings.Add(the_earning);
		}
	}

	/// <summary>
	/// Records the earning onto the current duel round.
	/// </summary>
	protected override void onExperienceEarned(Experience.Earning the_earning) {
		base.onExperienceEarned(the_earning);

		current_survival_game_mode_round.experience_earnings.Add(the_earning);
	}

	/// <summary>
	/// After the fade-in, the player and the active enemy are enabled. A gift round has no enemy,
	/// so it is marked ready at once; with its zero countdown, the next Update reaches the
	/// round-over branch.
	/// </summary>
	protected override void onFinishedFadingInUI() {
		base.onFinishedFadingInUI();

		player_script.enabled = true;
		if (current_survival_game_mode_round != null) {
			current_active_enemy_script.enabled = true;
		}else{
			ready_for_round_end = true;
		}
	}

	/// <summary>
	/// Difficulty rises only after duel rounds. Auto-advance skips the round-over screen only for
	/// duel rounds, so a gift round always waits for a tap.
	/// </summary>
	protected void enableRoundIsOverUI() {
		if(!is_gift_gaming_round) {
			SurvivalDifficultyModifierInformation.increaseDifficulty();
		}
			
		if (DeviceData.automattically_advance && !is_gift_gaming_round) {
			onTapToContinue();
		}else{
			round_over_ui_object.SetActive(true);
		}
	}

	/// <summary>
	/// If the player jammed at least twice in a row, shows a warning that shooting before the enemy
	/// aims jams the gun (Russian text when the localizer language is Russian), then clears the jam
	/// count. Then shows the continue options with the remaining extra lives and ad continues.
	/// </summary>
	protected void enableRunOverUI() {
		if (consecutive_player_weapon_jams >= 2) {
			if (Localizer.current_language_name == "Russian") {
				UIManager.enableMessageWindow("ДОЖДИТЕСЬ ДВИЖЕНИЯ\nРУКИ ВАШЕГО ОППОНЕНТА");
			}else{
				UIManager.enableMessageWindow("Too Early!\nDon't shoot until the enemy takes\naim or the gun will jam.");
			}
			consecutive_player_weapon_jams = 0;
		}
		run_over_ui_object.SetActive(true);
		run_over_ui_object.GetComponent<SurvivalGameModeRunOverUI>().enableWatchAdToContinueObject();
		run_over_ui_object.GetComponent<SurvivalGameModeRunOverUI>().setContinueText((ObscuredInt)Account.extra_lives, player_ad_based_continues);
	}

	/// <summary>
	/// Both the round-over button and auto-advance continue the mode the same way.
	/// </summary>
	protected void onTapToContinue() {
		triggerContinue();
	}

	protected void onPlayerScriptStart(New_BaseCharacter the_character) {

	}

	/// <summary>
	/// Records the stats of each enemy as its script starts.
	/// </summary>
	protected void onEnemyScriptStart(New_BaseCharacter the_character) {
		current_survival_game_mode_round.new_ai_stats.Add(the_character.character_info);
	}

	/// <summary>
	/// Records the active enemy as spared by the player, sorted into innocent or enemy spares by
	/// its is_innocent flag.
	/// </summary>
	protected void enemyWasSpared() {
		New_BaseCharacter.Spare the_spare = new New_BaseCharacter.Spare(player_script.character_info, current_active_enemy_script.character_info);
		if (current_active_enemy_script.is_innocent) {
			current_survival_game_mode_round.innocent_spares.Add(the_spare);
		}else{
			current_survival_game_mode_round.enemy_spares.Add(the_spare);
		}
	}

	/// <summary>
	/// Shows a "too early" label 1.5 units above the player's head, parented to the player so it
	/// moves with them. It counts the jam, and the reaction timer can no longer start afterwards.
	/// </summary>
	protected void onPlayerHasJammedWeapon()  {
		if (Localizer.current_language_name == "Russian") {
			UIManager.instantiateFloatingText(new Vector2(player_script.limbs[New_BaseCharacter.LimbType.Head].transform.position.x, player_script.limbs[New_BaseCharacter.LimbType.Head].transform.position.y + 1.5f), "СЛИШКОМ РАНО!").transform.SetParent(player_script.transform);
		}else{
			UIManager.instantiateFloatingText(new Vector2(player_script.limbs[New_BaseCharacter.LimbType.Head].transform.position.x, player_script.limbs[New_BaseCharacter.LimbType.Head].transform.position.y + 1.5f), "TOO EARLY!").transform.SetParent(player_script.transform);
		}
		consecutive_player_weapon_jams += 1;
		stopReactionTimerForever();
	}

	/// <summary>
	/// An enemy jam ends the duel and shows the next queued enemy.
	/// </summary>
	protected void onEnemyHasJammedWeapon() {
		ready_for_round_end = true;
		if (enemy_scripts.Count > 1) {
			enemy_scripts[1].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Sets both flags, so roundEndingTimer goes to the run-over UI instead of the next enemy.
	/// </summary>
	protected void onPlayerDeath(New_BaseCharacter.HealthModifyingInfo modfied) {
		ready_for_round_end = true;
		ready_for_run_end = true;
		current_survival_game_mode_round.player_deaths.Add(modfied);

		stopReactionTimer();

		camera_state_machine.changeToFollowObjectState(player_script.limbs[New_BaseCharacter.LimbType.Pelvis]);
	}

	/// <summary>
	/// A kill earns 30 experience, points the camera at the fallen enemy unless it is already
	/// following an object, and reveals the next enemy.
	/// </summary>
	protected void onEnemyDeath(New_BaseCharacter.HealthModifyingInfo the_death) {
		ready_for_round_end = true;
		current_survival_game_mode_round.enemy_deaths.Add(the_death);

		ExperienceManager.experienceEarned(new Experience.Earning(30, DateTime.UtcNow));

		if (camera_state_machine.camera_state != CameraStateMachine.CameraState.FollowObject) {
			camera_state_machine.changeToFollowObjectState(current_active_enemy_script.limbs[New_BaseCharacter.LimbType.Pelvis]);
		}

		if (enemy_scripts.Count > 1) {
			enemy_scripts[1].gameObject.SetActive(true);
		}

		current_survival_game_mode_run.player_score += 1;

	}

	/// <summary>
	/// Removes the finished enemy from the queue and destroys it after 1 second, then promotes the
	/// new index 0. The player's weapon is restocked and firing is blocked again until the new
	/// enemy aims, so the reaction timer restarts cleanly from zero.
	/// </summary>
	protected void activateNextEnemy() {
		Destroy(current_active_enemy_script.gameObject, 1);
		enemy_scripts.Remove(current_active_enemy_script);
		current_active_enemy_script = enemy_scripts[0];
		camera_state_machine.changeToFollowTwoObjectsState(player_script.limbs[New_BaseCharacter.LimbType.Pelvis], current_active_enemy_script.limbs[New_BaseCharacter.LimbType.Pelvis]);
		current_active_enemy_script.enabled = true;

		player_script.restockWeapon();
		player_script.allowed_to_fire = false;

		reaction_timer = 0.0f;
		current_active_enemy_script.aim_countdown_timer = 0.1f;
	}

	/// <summary>
	/// Killing an innocent plays the boo sound, removes the hearts and lowers the live score by
	/// one.
	/// </summary>
	protected void onInnocentDeath(New_BaseCharacter.HealthModifyingInfo the_death) {
		ready_for_round_end = true;
		current_survival_game_mode_round.innocent_deaths.Add(the_death);

		boo_sound_audio_source.Play();

		Destroy(currently_active_hearts_object);
		currently_active_hearts_object = null;

		if (camera_state_machine.camera_state != CameraStateMachine.CameraState.FollowObject) {
			camera_state_machine.changeToFollowObjectState(current_active_enemy_script.limbs[New_BaseCharacter.LimbType.Pelvis]);
		}

		if (enemy_scripts.Count > 1) {
			enemy_scripts[1].gameObject.SetActive(true);
		}

		current_survival_game_mode_run.player_score -= 1;
	}

	protected void onEnemyRagdollShot(GameObject enemy_object) {
	}

	/// <summary>
	/// A disarmed player stops the reaction timer without recording a reaction time.
	/// </summary>
	protected void onPlayerDisarmed(GameObject weapon_disarmed_object) {
		stopReactionTimer();
	}

	/// <summary>
	/// Disarming an enemy earns 8 experience and ends the duel. A 25-value token is dropped at the
	/// weapon unless the dropped object carries a New_Gift.
	/// </summary>
	protected void onEnemyDisarmed(GameObject weapon_disarmed_object) {
		ready_for_round_end = true;

		ExperienceManager.experienceEarned(new Experience.Earning(8, DateTime.UtcNow));

		if (weapon_disarmed_object.GetComponent<New_Gift>() == null) {
			DeulTokenManager.spawnDeulToken(25, (Vector2)weapon_disarmed_object.transform.position, new Vector2(3,4), new Vector2(-3,2), false);
		}

		if (enemy_scripts.Count > 1) {
			enemy_scripts[1].gameObject.SetActive(true);
		}
	}

	protected void onPlayerRunOutOfAmmo() {
		ready_for_round_end = true;
		if (enemy_scripts.Count > 1) {
			enemy_scripts[1].gameObject.SetActive(true);
		}
	}

	protected void onEnemyRunOutOfAmmo() {
		ready_for_round_end = true;
		if (enemy_scripts.Count > 1) {
			enemy_scripts[1].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ignored in gift rounds. A reaction time is recorded only when firing was already allowed
	/// (the enemy aimed first) and the enemy is hostile. Aiming at an innocent still clears the jam
	/// count.
	/// </summary>
	protected void onPlayerStartAim() {
		if (current_survival_game_mode_round == null) {
			return;
		}
		if (player_script.allowed_to_fire) {
			consecutive_player_weapon_jams = 0;
			if (!current_active_enemy_script.is_innocent) {
				stopReactionTimer();
				current_survival_game_mode_round.reaction_times.Add(reaction_timer);
			}
		}
	}

	/// <summary>
	/// Any queued enemy aiming, innocent or not, lets the player fire. Only a hostile active enemy
	/// starts the reaction timer.
	/// </summary>
	protected void onEnemyStartAim() {
		if (player_script != null) {
			player_script.allowed_to_fire = true;
		}
		if (current_active_enemy_script != null && !current_active_enemy_script.is_innocent) {
			startReactionTimer();
		}
	}

	/// <summary>
	/// An innocent raising its arm ends the duel peacefully. Hearts appear one unit above the head
	/// of enemy_scripts[0] and follow the active enemy.
	/// </summary>
	protected void onInnocentRaisedArm() {
		ready_for_round_end = true;
		currently_active_hearts_object = (GameObject)GameObject.Instantiate(innocent_hearts_prefab);
		currently_active_hearts_object.transform.position = enemy_scripts[0].limbs[New_BaseCharacter.LimbType.Head].transform.position + new Vector3(0, 1, 0);
		currently_active_hearts_object.transform.SetParent(current_active_enemy_script.transform);
		if (enemy_scripts.Count > 1) {
			enemy_scripts[1].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Each breakable broken gives 1 experience and a 20-value token at its position.
	/// </summary>
	protected void onBreakableBroken(GameObject breakable) {
		ExperienceManager.experienceEarned(new Experience.Earning(1, DateTime.UtcNow));

		ObscuredVector2 spawn_position = new ObscuredVector2(breakable.transform.position.x, breakable.transform.position.y);
		DeulTokenManager.spawnDeulToken(20, spawn_position, new ObscuredVector2(3,4), new ObscuredVector2(-3, 2), false);
	}

	/// <summary>
	/// Marks the crate as broken and shows an interstitial. endGiftGamingAd runs on success, and a
	/// failure shows the failed-to-load message.
	/// </summary>
	protected void onGiftGamingCrateBroken(GameObject breakable) {
		current_gift_gaming_round.did_player_break_crate = true;
		AdManager.displayInterstitial(endGiftGamingAd, new AdManager.OnAdFailedCallback(AdManager.displayFailedToLoadAdMessage));
	}

	/// <summary>
	/// Shows how many tokens were awarded (Russian text when the localizer language is Russian) and
	/// credits that amount from the ad data as one earning.
	/// </summary>
	protected void endGiftGamingAd() {
		if (Localizer.current_language_name == "Russian") {
			UIManager.enableMessageWindow("Вы заработали " + MessageOfTheDayInformation.ad_data.deul_tokens_per_gift_gaming + " жетонов.");
		}else{
			UIManager.enableMessageWindow("Thanks! You've earned " + MessageOfTheDayInformation.ad_data.deul_tokens_per_gift_gaming + " DEUL Tokens for watching!");
		}

		DeulToken.Earning the_earning = new DeulToken.Earning(MessageOfTheDayInformation.ad_data.deul_tokens_per_gift_gaming, DateTime.UtcNow);
		DeulTokenManager.deulTokenCollected(the_earning);
	}

	/// <summary>
	/// Spends an account extra life and records it on the run before continuing. continueGameMode
	/// also spends an ad continue.
	/// </summary>
	protected void onExtraLifeContinueTriggered() {
		Account.subtractExtraLives(1);
		current_survival_game_mode_run.extra_lives_used += 1;
		continueGameMode();
	}

	/// <summary>
	/// The continue happens only through the ad callback, after the rewarded video.
	/// </summary>
	protected void onRewardedVideoContinueTriggered() {
		AdManager.displayRewardedVideo(continueGameMode, new AdManager.OnAdFailedCallback(AdManager.displayFailedToLoadAdMessage));
	}

	/// <summary>
	/// Resets the overlay token count before the base restart.
	/// </summary>
	protected void onRestartTriggered() {
		overlay_ui_object.GetComponent<NewSurvivalGameModeOverlayUI>().setDeulTokenAmountText(0);
		restartGameMode();
	}

	protected void onQuitTriggered() {
		endGameMode();
	}

	/// <summary>
	/// Destroys the boo sound object, which survives scene loads, before the base teardown.
	/// </summary>
	public override void endGameMode() {
		Destroy(boo_sound_audio_source.gameObject);
		base.endGameMode();
	}

	/// <summary>
	/// Ignored once stop_timer_forever is set, so timing stays off after a jam.
	/// </summary>
	protected void startReactionTimer() {
		if (stop_timer_forever) {
			return;
		}
		reaction_timer_on = true;
	}
	protected void stopReactionTimer() {
		reaction_timer_on = false;
	}
	protected void stopReactionTimerForever() {
		stop_timer_forever = true;
		reaction_timer_on = false;
	}

	/// <summary>
	/// Builds the candidate list from the scene's breakable definitions whose
	/// "Breakable"+clean_name matches an owned breakable. It then places mirrored pairs left and
	/// right of the spawn points, and each placement has a 50% chance.
	/// </summary>
	protected void spawnBreakables_OLD() {
		List<GameObject> specified_breakables_list = new List<GameObject>{};
		ObscuredString scene_name = PlayerDatabaseUtils.decleanString(SceneManager.GetActiveScene().name);

		if (!SceneInventory.scene_definitions.ContainsKey(scene_name)) {
			Debug.LogWarning("Scene named " + (string)scene_name + " is missing from the scene definitions");
		}

		foreach(BreakableInventory.BreakableDefinition definition in SceneInventory.scene_definitions[scene_name].breakable_definitions) {
			foreach(string breakable_name in BreakableInventory.getOwnedBreakablesNames()) {
				if (breakable_name == ("Breakable" + (string)definition.clean_name)) {
					specified_breakables_list.Add(Resources.Load("Breakables/" + breakable_name) as GameObject);
				}
			}
		}

		ObscuredFloat starting_buffer = 3.0f;
		int min_breakables_spawned = 1;
		int max_breakables_spawned = 7;
		float buffer = 0.0f;
		float max_buffer = 7.0f;

		if (SceneManager.GetActiveScene().name == "Dubai") {
			max_breakables_spawned = 3;
			max_buffer = 0.0f;
		}

		// Range(1,7) gives 1 to 6, and the loop starts at 1, so 0 to 5 pairs are attempted. In
		// Dubai the maximum of 3 allows at most one pair, with no extra spacing.
		int amount_to_spawn = UnityEngine.Random.Range(min_breakables_spawned, max_breakables_spawned);

		for(int i = 1; i < amount_to_spawn; i++){
			ObscuredFloat additional_buffer = UnityEngine.Random.Range(buffer, max_buffer);

			Transform left_spawn_transform = GameObject.Find("LeftCharacterSpawnPoint").transform;
			ObscuredVector2 left_spawn_position = new Vector2(left_spawn_transform.position.x - starting_buffer - additional_buffer, left_spawn_transform.position.y + 0.5f);

			Transform right_spawn_transform = GameObject.Find("RightCharacterSpawnPoint").transform;
			ObscuredVector2 right_spawn_position = new Vector2(right_spawn_transform.position.x + starting_buffer + additional_buffer, right_spawn_transform.position.y + 0.5f);
			
			// The x offset is multiplied by the pair index. For example, a left point at x=-5 with
			// spacing 3+2 at i=2 gives (-5-3-2)*2 = -20, and a right point at x=5 gives 20.
			spawnBreakable(specified_breakables_list, new Vector2(left_spawn_position.x*i, left_spawn_position.y));
			spawnBreakable(specified_breakables_list, new Vector2(right_spawn_position.x*i, right_spawn_position.y));
		}
	}

	/// <summary>
	/// Does nothing when there are no candidates. Otherwise, a coin flip decides whether to spawn a
	/// random candidate with a random horizontal flip, using New_Breakable instead of Breakable and
	/// wired to onBreakableBroken.
	/// </summary>
	protected void spawnBreakable(List<GameObject> specified_breakables_list, ObscuredVector2 spawn_position) {
		if (specified_breakables_list.Count > 0) {
			if (UnityEngine.Random.Range(0, 2) == 0) {
				ObscuredInt index = UnityEngine.Random.Range(0, specified_breakables_list.Count);

				if (specified_breakables_list[index] == null) {
					Debug.Log("IT BROKE. Breakable is null");
					return;
				}

				GameObject breakable_object = GameObject.Instantiate(specified_breakables_list[index], (Vector2)spawn_position, new Quaternion());
				breakable_object.transform.localScale = new Vector2(breakable_object.transform.localScale.x * getSign(), breakable_object.transform.localScale.y);

				breakable_object.GetComponent<Breakable>().enabled = false;
				breakable_object.GetComponent<New_Breakable>().enabled = true;
				breakable_object.GetComponent<New_Breakable>().onBreakableBroken += onBreakableBroken;
			}
		}
	}

	/// <summary>
	/// Mathf.Sign returns 1 for zero and positive values, so the result is only ever 1 or -1.
	/// </summary>
	protected ObscuredFloat getSign() {
		return Mathf.Sign(UnityEngine.Random.Range(-1.0f, 1.0f));
	}

	/// <summary>
	/// The token count is the best of one base roll plus extra rolls granted by the luck skill,
	/// each in 3 to 6. For example, luck 0.6 gives 2 extra rolls: rolls of 4, 3 and 6 place 6
	/// tokens.
	/// </summary>
	protected void spawnDeulTokens_OLD() {
		ObscuredInt min_tokens_spawned = 3;
		ObscuredInt max_tokens_spawned = 7;

		ObscuredInt rolls = calculateNumberOfRolls();
		ObscuredInt roll_result = UnityEngine.Random.Range(min_tokens_spawned, max_tokens_spawned);
		
		while(rolls > 0){
			ObscuredInt new_roll = UnityEngine.Random.Range(min_tokens_spawned, max_tokens_spawned);
			if (new_roll > roll_result) {
				roll_result = new_roll;
			}
			rolls--;
		}

		for (int i = 0; i < roll_result; i++) {
			GameObject deul_token_object = GameObject.Instantiate(Resources.Load<GameObject>("DeulToken"));
			// Half the distance between the player and the enemy. With the player at x=-5 and the
			// enemy at x=5, mid_x is 5, x_point lies in [5,10), and the token lands at x in [0,5),
			// between the two. The height ranges from the right spawn point up to 10.
			ObscuredFloat mid_x = (float)Vector2.Distance(player_script.transform.position, current_active_enemy_script.transform.position) / 2;

			ObscuredFloat x_point = UnityEngine.Random.Range(mid_x, current_active_enemy_script.transform.position.x + mid_x);
			ObscuredFloat y_point = UnityEngine.Random.Range(GameObject.Find("RightCharacterSpawnPoint").transform.position.y, 10);
			ObscuredVector3 spawn_point = new Vector3(player_script.transform.position.x + x_point, y_point, 0);
			deul_token_object.transform.position = spawn_point;

			// Tokens placed this way hang still, with no physics or trail, and are collected
			// through DeulTokenManager.
			deul_token_object.GetComponent<TrailRenderer>().enabled = false;
			deul_token_object.GetComponent<Rigidbody2D>().isKinematic = true;
			deul_token_object.GetComponent<DeulToken>().is_static = true;
			deul_token_object.GetComponent<DeulToken>().GetComponent<DeulToken>().onDeulTokenCollected += DeulTokenManager.deulTokenCollected;
			deul_token_object.GetComponent<DeulToken>().token_value = 20;

			// In the truck scenes, tokens are parented to the Truck object so they move with it.
			if (SceneManager.GetActiveScene().name == "TruckDay" || SceneManager.GetActiveScene().name == "TruckNight") {
				deul_token_object.transform.SetParent(GameObject.Find("Truck").transform);
			}
		}
	}

	protected void printStuff() {
		UIManager.enableMessageWindow("Hello Cheater!");
	}

	/// <summary>
	/// Extra rolls by luck fill: above 0.2 gives 1, above 0.5 gives 2, above 0.9 gives 3. The
	/// comparisons are strict, so exactly 0.5 still gives 1.
	/// </summary>
	protected ObscuredInt calculateNumberOfRolls() {
		ObscuredInt rolls = 0;
		if (SkillInventory.luck_skill_percentage_filled > 0.2) {
			rolls = 1;
		}
		if (SkillInventory.luck_skill_percentage_filled > 0.5) {
			rolls = 2;
		}
		if (SkillInventory.luck_skill_percentage_filled > 0.9) {
			rolls = 3;
		}

		return rolls;
	}
}
