// The start: plays the engine's part for the first scene, runs frames until the main menu is
// open, and prints what was loaded. Exits non-zero when the game stops, quits or asks for a
// restart instead.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        string stopped = null;
        Engine.scene_builders[IntroSceneObjects.SCENE_NAME] = IntroSceneObjects.build;
        SceneManager.LoadScene(IntroSceneObjects.SCENE_NAME);
        Engine.Frame();
        GameStartUp.onStopGame += () => stopped = "the game stopped (GameStartUp.stopGame)";

        // The intro waits for a tap: a press, then a lift.
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);

        Engine.RunUntil(() => stopped != null || GameManager.game_restart_is_required
            || SceneManager.GetActiveScene().name == "NewMainMenu" && GameStartUp.data_loading_has_finished);
        if (Engine.quit_requested) stopped = "the game quit (Application.Quit)";
        if (GameManager.game_restart_is_required) stopped = "the game asks for a restart";
        if (stopped != null || SceneManager.GetActiveScene().name != "NewMainMenu")
        {
            MessageWindowUI message = UnityEngine.Object.FindObjectOfType<MessageWindowUI>();
            Console.WriteLine("Start failed: " + (stopped ?? "the main menu did not open"));
            if (message != null) Console.WriteLine("Message shown: " + message.GetComponentInChildren<Text>().text);
            return 1;
        }

        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("User: " + Account.username + (Account.is_guest ? " (guest)" : " (logged in)"));
        Console.WriteLine("User token: " + (string.IsNullOrEmpty(Account.user_token) ? "none" : "present"));
        Console.WriteLine("Tokens: " + Account.deul_tokens);
        Console.WriteLine("Level: " + ExperienceManager.player_level);
        Console.WriteLine("Loot crates: " + Account.loot_crates);
        Console.WriteLine("Characters owned: " + string.Join(", ", System.Linq.Enumerable.OrderBy(CharacterInventory.owned_characters.Keys, k => (string)k)));
        Console.WriteLine("Language: " + Localizer.current_language_name);
        Console.WriteLine("Game data: " + AchievementInventory.achievement_definitions.Count + " achievements, "
            + AugmentInventory.augment_definitions.Count + " augments, "
            + AugmentInventory.augment_type_definitions.Count + " augment types, "
            + BreakableInventory.breakable_definitions.Count + " breakables, "
            + BulletTrailInventory.bullet_trail_definitions.Count + " bullet trails, "
            + CharacterInventory.character_definitions.Count + " characters, "
            + FashionItemInventory.fashion_item_definitions.Count + " fashion items, "
            + GiftInventory.gift_definitions.Count + " gifts, "
            + LanguageInformation.language_definitions.Count + " languages, "
            + MinigameInventory.minigame_definitions.Count + " minigames, "
            + SceneInventory.scene_definitions.Count + " scenes, "
            + SceneInventory.scene_pool_definitions.Count + " scene pools, "
            + SkillInventory.skill_definitions.Count + " skills, "
            + StatisticInventory.statistic_definitions.Count + " statistics, "
            + SurvivalDifficultyModifierInformation.survival_difficulty_modifier_definitions.Count + " difficulty modifiers, "
            + WeaponInventory.weapon_definitions.Count + " weapons, "
            + ExperienceRequirementInformation.experience_requirement_definitions.Count + " experience requirements");
        return 0;
    }
}
