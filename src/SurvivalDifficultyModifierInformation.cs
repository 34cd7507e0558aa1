/*
 * Holds the survival difficulty tiers and the AI skill state of a survival run.
 * setSurvivalDifficultyModifierDefinitions stores the tiers, and
 * setCurrentSurvivalDifficultyModifierDefinition picks the tier for a round. increaseDifficulty,
 * rollForAndSpawnDifficultyObjects and numberOfEnemiesToSpawn read that current tier, so it must
 * be set before they run. setUpDifficultyCurve zeroes the four AI skills, and increaseDifficulty
 * raises them each duel up to their caps. Objects spawned from random rolls are tracked so that
 * clearDifficultyObjects can destroy them.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public static class SurvivalDifficultyModifierInformation {
    /// <summary>
    /// One tier, in effect from start_duel_number onward. Its four increase fields are added to the
    /// AI skills each duel, and its chance fields are compared against a roll between 0 and 1.
    /// </summary>
    [System.Serializable]
    public class SurvivalDifficultyModifierDefinition {
        public ObscuredInt start_duel_number;

        public ObscuredInt ai_bullet_speed_skill_increase_per_duel;
        public ObscuredInt ai_draw_speed_skill_increase_per_duel;
        public ObscuredInt ai_accuracy_skill_increase_per_duel;
        public ObscuredInt ai_fire_rate_skill_increase_per_duel;

        public ObscuredFloat chance_of_ai_innocence;
        public ObscuredFloat chance_of_fake_innocence;
        public ObscuredFloat chance_of_fog;
        public ObscuredFloat chance_of_player_side_switch;
        public ObscuredFloat chance_of_silhouettes;
        public ObscuredFloat chance_of_camera_flip;
        public ObscuredFloat chance_of_extra_enemies;

        public ObscuredInt max_number_of_extra_enemies;

        public ObscuredInt min_deul_token_spawns;
        public ObscuredInt max_deul_token_spawns;

        public ObscuredFloat deul_token_modifier;

        public ObscuredFloat experience_modifier;
    }

    /// <summary>
    /// Caps that increaseDifficulty applies after each addition.
    /// </summary>
    public const int MAX_AI_BULLET_SPEED_SKILL = 1000;
    public const int MAX_AI_DRAW_SPEED_SKILL = 1000;
    public const int MAX_AI_ACCURACY_SKILL = 1000;
    public const int MAX_AI_FIRE_RATE_SKILL = 1000;

    public static List<SurvivalDifficultyModifierDefinition> survival_difficulty_modifier_definitions;

    public static SurvivalDifficultyModifierDefinition current_survival_difficulty_modifier_definition;
    /// <summary>
    /// Filled by rollForAndSpawnDifficultyObjects and emptied by clearDifficultyObjects.
    /// </summary>
    private static List<GameObject> difficulty_objects = new List<GameObject>();
    public static ObscuredInt current_ai_bullet_speed_skill;
    public static ObscuredInt current_ai_draw_speed_skill;
    public static ObscuredInt current_ai_accuracy_skill;
    public static ObscuredInt current_ai_fire_rate_skill;

    public static ObscuredBool survival_difficulty_modifier_definitions_are_downloaded;
    public static ObscuredBool loading_is_complete;

    public static void setSurvivalDifficultyModifierDefinitions( SurvivalDifficultyModifierDefinition[] the_survival_difficulty_modifier_definitions ) {
        // ToList builds a new list, so later edits to the passed array leave the stored tiers
        // unchanged.
        SurvivalDifficultyModifierInformation.survival_difficulty_modifier_definitions = the_survival_difficulty_modifier_definitions.ToList();
    }

    /// <summary>
    /// Returns the last tier whose start is at or below round_number. With starts 1, 5 and 10,
    /// round 7 gets the tier starting at 5.
    /// </summary>
    public static SurvivalDifficultyModifierDefinition getSurvivalDifficultyModifierDefinition( ObscuredInt round_number ) {
        SurvivalDifficultyModifierDefinition survival_difficulty_modifier_definition = null;

        foreach( var sdmd in survival_difficulty_modifier_definitions ) {
            if( round_number >= sdmd.start_duel_number ) {
                survival_difficulty_modifier_definition = sdmd;
            } else {
                // Stopping at the first later start relies on the tiers being in ascending
                // start_duel_number order.
                break;
            }
        }

        // Stays null when the list is empty or round_number is below the first start.
        return survival_difficulty_modifier_definition;
    }

    public static void setCurrentSurvivalDifficultyModifierDefinition( ObscuredInt round_number ) {
        current_survival_difficulty_modifier_definition = getSurvivalDifficultyModifierDefinition( round_number );
    }

    public static void setUpDifficultyCurve() {
        current_ai_bullet_speed_skill = 0;
        current_ai_draw_speed_skill = 0;
        current_ai_accuracy_skill = 0;
        current_ai_fire_rate_skill = 0;
    }

    /// <summary>
    /// Adds the current tier's per-duel increases, then clamps each skill. For example, 990 plus 25
    /// gives 1015, which is stored as 1000.
    /// </summary>
    public static void increaseDifficulty() {
        current_ai_bullet_speed_skill = (ObscuredInt)( current_ai_bullet_speed_skill + current_survival_difficulty_modifier_definition.ai_bullet_speed_skill_increase_per_duel );
        current_ai_draw_speed_skill = (ObscuredInt)( current_ai_draw_speed_skill + current_survival_difficulty_modifier_definition.ai_draw_speed_skill_increase_per_duel );
        current_ai_accuracy_skill = (ObscuredInt)( current_ai_accuracy_skill + current_survival_difficulty_modifier_definition.ai_accuracy_skill_increase_per_duel );
        current_ai_fire_rate_skill = (ObscuredInt)( current_ai_fire_rate_skill + current_survival_difficulty_modifier_definition.ai_fire_rate_skill_increase_per_duel );

        current_ai_bullet_speed_skill = (ObscuredInt)System.Math.Min(current_ai_bullet_speed_skill, MAX_AI_BULLET_SPEED_SKILL);
        current_ai_draw_speed_skill = (ObscuredInt)System.Math.Min(current_ai_draw_speed_skill, MAX_AI_DRAW_SPEED_SKILL);
        current_ai_accuracy_skill = (ObscuredInt)System.Math.Min(current_ai_accuracy_skill, MAX_AI_ACCURACY_SKILL);
        current_ai_fire_rate_skill = (ObscuredInt)System.Math.Min(current_ai_fire_rate_skill, MAX_AI_FIRE_RATE_SKILL);
    }

    public static void rollForAndSpawnDifficultyObjects() {
        // Each effect gets its own fresh roll, so fog, silhouettes and camera flip are independent
        // and can all spawn together.
        GameObject game_object;

        ObscuredFloat fog_chance = (ObscuredFloat)0.0f;

        fog_chance = (ObscuredFloat)Random.Range(0.0f, 1.0f);

        // The strict comparison means a chance of 0 never spawns the effect.
        if( fog_chance < current_survival_difficulty_modifier_definition.chance_of_fog ) {
            // Prefabs are loaded by name from Resources and recorded for later cleanup.
            game_object = (GameObject)GameObject.Instantiate( Resources.Load( "Fog" ) as GameObject );
            difficulty_objects.Add( game_object );
        }

        fog_chance = (ObscuredFloat)Random.Range(0.0f, 1.0f);

        if( fog_chance < current_survival_difficulty_modifier_definition.chance_of_silhouettes ) {
            game_object = (GameObject)GameObject.Instantiate( Resources.Load( "Silhouettes" ) as GameObject );
            difficulty_objects.Add( game_object );
        }

        fog_chance = (ObscuredFloat)Random.Range(0.0f, 1.0f);

        if( fog_chance < current_survival_difficulty_modifier_definition.chance_of_camera_flip ) {
            game_object = (GameObject)GameObject.Instantiate( Resources.Load( "CameraFlip" ) as GameObject );
            difficulty_objects.Add( game_object );
        }
    }

    public static void clearDifficultyObjects() {
        // Each spawned object is destroyed, then the list is emptied for the next duel.
        foreach( var game_object in difficulty_objects ) {
            GameObject.Destroy( game_object );
        }

        difficulty_objects.Clear();
    }

    /// <summary>
    /// Returns 1 when extras are disallowed. Otherwise, one roll decides whether any extras come at
    /// all.
    /// </summary>
    public static ObscuredInt numberOfEnemiesToSpawn( ObscuredBool should_spawn_extra_enemies ) {
        if( should_spawn_extra_enemies == false ) {
            return (ObscuredInt)1;
        }

        ObscuredInt number_of_enemies_to_spawn = 1;

        ObscuredFloat extra_enemy_chance = Random.Range(0.0f, 1.0f);
        ObscuredInt max_number_of_extra_enemies = current_survival_difficulty_modifier_definition.max_number_of_extra_enemies;

        if( extra_enemy_chance <= current_survival_difficulty_modifier_definition.chance_of_extra_enemies ) {
            number_of_enemies_to_spawn += 1;
            // That first successful roll uses up one of the allowed extras.
            --max_number_of_extra_enemies;

            // Each remaining extra gets its own roll. With a max of 3 and all rolls passing, the
            // result is 1 + 1 + 2 = 4. If the max is 0 or less, a passed first roll still gives 2.
            for( ; max_number_of_extra_enemies > 0; --max_number_of_extra_enemies ) {
                extra_enemy_chance = Random.Range(0.0f, 1.0f);

                if( extra_enemy_chance <= current_survival_difficulty_modifier_definition.chance_of_extra_enemies ) {
                    number_of_enemies_to_spawn += 1;
                }
            }
        }

        return number_of_enemies_to_spawn;
    }
}
