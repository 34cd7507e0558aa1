using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneObjects;

// The older game-mode line (GameMode and its subclasses): Tutorial, Junk Shooting, Local Versus and
// Puppet Masters, each started where the player starts it and played on the stand-ins. Levels are
// not written: each test registers the scenes its mode loads, holding what the code looks up.
[Collection("Game")]
public class ModeTests : IDisposable
{
    readonly Dictionary<string, Action> saved_builders = new Dictionary<string, Action>();

    public ModeTests(GameWorld world) { }

    // Back to the main menu, whatever the test left, and the scene builders as they were.
    public void Dispose()
    {
        if (TimeManager.instance != null && Time.timeScale == 0) TimeManager.instance.UnPause();
        if (GameManager.new_game_mode != null)
        {
            // Left through the pause screen's path: paused, then quit (which unpauses).
            TimeManager.instance.Pause();
            GameManager.new_game_mode.quitGameMode();
            Engine.RunUntil(() => GameManager.new_game_mode == null, 300);
            Engine.RunFrames(120);
        }
        if (GameManager.game_mode != null) GameManager.changeGameModeType(GameMode.GameModeType.None);
        Input.touches = null;
        Input.SetMouseButton(0, false);
        ALTARIOSceneManager.LoadScene("NewMainMenu");
        Engine.RunFrames(3);
        // A slow-motion a mode started (a win) runs out before the next test.
        Engine.RunUntil(() => TimeManager.instance == null || !TimeManager.instance.active, 1200);
        foreach (var pair in saved_builders)
            if (pair.Value == null) Engine.scene_builders.Remove(pair.Key); else Engine.scene_builders[pair.Key] = pair.Value;
    }

    void scene(string name, Action build)
    {
        if (!saved_builders.ContainsKey(name))
            saved_builders[name] = Engine.scene_builders.TryGetValue(name, out Action old) ? old : null;
        Engine.scene_builders[name] = build;
    }

    // What every level holds: the camera, the two spawn points, the time manager, an event system.
    static void level()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        new GameObject("LeftCharacterSpawnPoint").transform.position = new Vector3(-5, 0, 0);
        new GameObject("RightCharacterSpawnPoint").transform.position = new Vector3(5, 0, 0);
        if (TimeManager.instance == null)
        {
            GameObject time = new GameObject("TimeManager");
            time.AddComponent<AudioSource>();
            time.AddComponent<TimeManager>();
        }
        if (EventSystem.current == null) new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    // The mini games screen of the main menu, its rows made from a row object; presses a row.
    static void pressMiniGame(string name)
    {
        GameObject row = new GameObject("MiniGameRow");
        row.AddComponent<Button>();
        foreach (string child in new[] { "MiniGameNameText", "MiniGameDescriptionText" })
        {
            GameObject text = new GameObject(child);
            text.AddComponent<Text>();
            text.transform.SetParent(row.transform);
        }
        new GameObject("MiniGameImage").AddComponent<Image>().transform.SetParent(row.transform);
        GameObject screen = new GameObject("MiniGamesUI");
        GameObject panel = new GameObject("MiniGamesPanel");
        panel.transform.SetParent(screen.transform);
        MiniGamesUI mini_games_ui = screen.AddComponent<MiniGamesUI>();
        mini_games_ui.mini_game_ui_prefab = row;
        mini_games_ui.mini_games_panel_object = panel;
        Engine.Frame();
        Transform pressed = panel.transform.Cast<Transform>()
            .First(r => GameManager.findGameObjectInChildrenAndSelf(r.gameObject, "MiniGameNameText").GetComponent<Text>().text == name);
        pressed.GetComponentInChildren<Button>(true).onClick.Invoke();
    }

    static GameObject child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // The Basement's light bulb: the start signal of Local Versus, which carries the indicator.
    static void bulb()
    {
        GameObject bulb = new GameObject("VersusBulb");
        bulb.SetActive(false);
        bulb.AddComponent<Rigidbody2D>();
        bulb.AddComponent<VersusModeStartIndicator>();
        VersusBulb script = bulb.AddComponent<VersusBulb>();
        child(bulb, "BulbState", typeof(BreakableHealthState), typeof(BoxCollider2D));
        set(script, "wiresParent", new GameObject("Wires"));
        set(script, "light_3d", new GameObject("Light", typeof(Light)).GetComponent<Light>());
        set(script, "bulb_rigid_body_2d", bulb.GetComponent<Rigidbody2D>());
        foreach (string renderer in new[] { "darkness_sprite_renderer", "enabled_bulb_sprite_renderer", "disabled_bulb_sprite_renderer" })
            set(script, renderer, new GameObject(renderer, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        bulb.SetActive(true);
    }

    static T ui<T>() where T : Component { return Resources.FindObjectsOfTypeAll<T>().First(); }

    // Delivers the hit a flying bullet would make on a part to both, as the physics engine would.
    static void hit(GameObject bullet, GameObject part)
    {
        part.SendMessage("OnCollisionEnter2D", new Collision2D(bullet.GetComponent<Collider2D>(), part.GetComponent<Collider2D>(), new ContactPoint2D(part.transform.position, Vector2.up)));
        bullet.SendMessage("OnCollisionEnter2D", new Collision2D(part.GetComponent<Collider2D>(), bullet.GetComponent<Collider2D>(), new ContactPoint2D(part.transform.position, Vector2.up)));
    }

    // A tap on the screen at x (pixels): down for a frame, held for a few, then lifted.
    static void touch(float x)
    {
        Input.touches = new[] { new Touch { position = new Vector2(x, Screen.height / 2f), phase = TouchPhase.Began } };
        Engine.Frame();
        Input.touches = new[] { new Touch { position = new Vector2(x, Screen.height / 2f), phase = TouchPhase.Stationary } };
        Engine.RunFrames(3);
        Input.touches = null;
    }

    [Fact]
    public void LocalVersus_setup_rounds_draw_winner_and_quit()
    {
        scene("Basement", () => { level(); bulb(); });

        pressMiniGame("Local Versus");
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "Basement" && GameMode.player_scripts.Count == 2, 20);
        LocalVersusGameMode mode = Assert.IsType<LocalVersusGameMode>(GameManager.game_mode);
        Engine.Frame();

        // The set-up screen: the score limit wraps within 1-99; confirm starts the match.
        LocalVersusGameModeSetupUI setup = ui<LocalVersusGameModeSetupUI>();
        Assert.True(setup.gameObject.activeInHierarchy);
        press(setup.gameObject, "DownArrowButton");
        Assert.Equal("99", setup.score_limit_text.text);
        press(setup.gameObject, "UpArrowButton");
        press(setup.gameObject, "UpArrowButton");
        Assert.Equal("02", setup.score_limit_text.text);
        press(setup.gameObject, "ConfirmButton");
        Assert.Equal(2, (int)mode.score_target);
        Assert.True(mode.isGameStarted());
        Assert.Equal("2", ui<LocalVersusGameModeOverlayUI>().target_score_text.text);

        // Two players on the halves of the screen.
        var left = (Player_LocalVersusGameMode)GameMode.player_scripts[0];
        var right = (Player_LocalVersusGameMode)GameMode.player_scripts[1];
        Assert.Equal(BaseCharacter.CharacterSide.Left, left.character_side);
        Assert.Equal(BaseCharacter.CharacterSide.Right, right.character_side);

        // The left player taps the right half: the shot flies; its hit on the right player's head
        // kills him and the point goes left; the next round loads.
        GameWorld.runUntil(() => GameManager.fired_first_action_object_id == 1, 400);
        touch(Screen.width * 0.75f);
        GameWorld.runUntil(() => left.handheld_item.GetComponent<Weapon>().active_projectiles.Count > 0, 120);
        hit(left.handheld_item.GetComponent<Weapon>().active_projectiles[0], right.head);
        GameWorld.runUntil(() => mode.is_round_over, 5);
        Assert.Equal(1, (int)mode.left_player_score);
        Assert.Equal("1", ui<LocalVersusGameModeOverlayUI>().left_player_score_text.text);
        GameWorld.runUntil(() => GameMode.player_scripts.Count == 2 && GameMode.player_scripts[0] != left && !mode.is_round_over, 400);
        GameWorld.runUntil(() => GameManager.fired_first_action_object_id == 1, 400);

        // Both out of ammo: a draw, no point, the round is replayed (a round result: the game-over
        // screen, whose draw texts are never reached, is not shown).
        left = (Player_LocalVersusGameMode)GameMode.player_scripts[0];
        right = (Player_LocalVersusGameMode)GameMode.player_scripts[1];
        Engine.Frame();
        left.handheld_item.GetComponent<Weapon>().current_ammo_count = 0;
        right.handheld_item.GetComponent<Weapon>().has_weapon_jammed = true;
        Engine.Frame();
        Assert.True(mode.is_round_over);
        Assert.Equal(1, (int)mode.left_player_score);
        Assert.Equal(0, (int)mode.right_player_score);
        Assert.False(mode.game_is_over);
        GameWorld.runUntil(() => GameMode.player_scripts[0] != left && !mode.is_round_over, 400);

        // The second left point reaches the limit: the winner is shown.
        right = (Player_LocalVersusGameMode)GameMode.player_scripts[1];
        Engine.Frame();
        right.die(BaseCharacter.CauseOfDeath.KilledByDebug);
        GameWorld.runUntil(() => mode.game_is_over, 5);
        LocalVersusGameModeGameOverUI game_over = ui<LocalVersusGameModeGameOverUI>();
        Assert.True(game_over.gameObject.activeInHierarchy);
        Assert.Equal("Left Player Won!", game_over.player_who_won_text_object.GetComponent<Text>().text);

        // Quit from the game-over screen: back to the menu, the mode gone.
        Engine.Frame();
        press(game_over.gameObject, "QuitButton");
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "NewMainMenu", 5);
        Assert.Null(GameManager.game_mode);
    }

    [Fact]
    public void JunkShooting_countdown_hits_multiplier_tokens_death_retry_and_quit()
    {
        int errors_before = Engine.errors.Count;
        GameObject ground = null;
        scene("Warehouse", () =>
        {
            level();
            new GameObject("JunkSpawnPoint").transform.position = new Vector3(5, 0, 0);
            ground = new GameObject("Ground", typeof(BoxCollider2D), typeof(JunkShootingGround)) { layer = LayerMask.NameToLayer("Ground") };
        });
        int tokens_before = (int)Account.deul_tokens;

        pressMiniGame("Junk Shooting");
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "Warehouse" && GameMode.player_scripts.Count == 1, 20);
        JunkShootingGameMode mode = Assert.IsType<JunkShootingGameMode>(GameManager.game_mode);
        Engine.Frame();

        // A tap starts the 3-2-1 countdown; at its end the launcher starts throwing junk.
        JunkShootingGameModeOverlay overlay = ui<JunkShootingGameModeOverlay>();
        touch(Screen.width * 0.25f);
        Assert.Equal("3", overlay.countdown_text.text);
        Assert.False(mode.isGameStarted());
        GameWorld.runUntil(() => mode.isGameStarted(), 300);
        GameWorld.runUntil(() => UnityEngine.Object.FindObjectsOfType<JunkShootingBreakable>().Length > 0, 300);
        Breakable junk = UnityEngine.Object.FindObjectOfType<JunkShootingBreakable>().GetComponent<Breakable>();

        // The player shoots it: the multiplier goes up and the junk drops 4 x multiplier tokens.
        var player = (Player_JunkShootingGameMode)GameMode.player_scripts[0];
        Weapon weapon = player.handheld_item.GetComponent<Weapon>();
        touch(Screen.width * 0.75f);
        GameWorld.runUntil(() => weapon.active_projectiles.Count > 0, 120);
        hit(weapon.active_projectiles[0], junk.GetComponentInChildren<BreakableHealthState>().gameObject);
        Assert.Equal(2, (int)mode.score_multiplier);
        Assert.Equal(1, (int)mode.objects_broken);
        DeulToken token = UnityEngine.Object.FindObjectOfType<DeulToken>();
        Assert.Equal(8, (int)token.token_value);
        Engine.Frame();
        Assert.Equal("x2", overlay.score_multiplier_text.text);

        // The token lands and is collected: credited once, now and after the run.
        token.SendMessage("OnCollisionEnter2D", new Collision2D(ground.GetComponent<Collider2D>(), token.GetComponent<Collider2D>()));
        Assert.Equal(tokens_before + 8, (int)Account.deul_tokens);

        // A piece of junk that lands unshot resets the multiplier.
        GameWorld.runUntil(() => UnityEngine.Object.FindObjectsOfType<JunkShootingBreakable>().Any(j => j.GetComponent<Breakable>() != junk), 300);
        Breakable missed = UnityEngine.Object.FindObjectsOfType<JunkShootingBreakable>().Select(j => j.GetComponent<Breakable>()).First(j => j != junk);
        GameObject missed_part = missed.GetComponentInChildren<BreakableHealthState>().gameObject;
        ground.SendMessage("OnCollisionEnter2D", new Collision2D(missed_part.GetComponent<Collider2D>(), ground.GetComponent<Collider2D>()));
        Assert.Equal(1, (int)mode.score_multiplier);

        // Junk that hits the player kills him: the run ends with the game-over screen.
        GameWorld.runUntil(() => UnityEngine.Object.FindObjectsOfType<JunkShootingBreakable>().Any(j => j.GetComponent<Breakable>() != junk && j.GetComponent<Breakable>() != missed), 300);
        Breakable deadly = UnityEngine.Object.FindObjectsOfType<JunkShootingBreakable>().Select(j => j.GetComponent<Breakable>()).First(j => j != junk && j != missed);
        deadly.GetComponentInChildren<BreakableHealthState>().SendMessage("OnCollisionEnter2D", new Collision2D(player.head.GetComponent<Collider2D>(), null));
        Engine.Frame();
        Assert.True(player.is_dead);
        Assert.True(mode.game_is_over);
        JunkShootingGameModeGameOverUI game_over = ui<JunkShootingGameModeGameOverUI>();
        Assert.True(game_over.gameObject.activeInHierarchy);

        // Retry: a new level with a living player and the multiplier back to 1.
        press(game_over.gameObject, "RetryButton");
        GameWorld.runUntil(() => GameMode.player_scripts.Count == 1 && GameMode.player_scripts[0] != player && !mode.game_is_over, 300);
        Assert.False(game_over.gameObject.activeInHierarchy);
        Assert.Equal(1, (int)mode.score_multiplier);

        // Quit: back to the menu; the collected token was credited only once.
        Assert.Empty(Engine.errors.Skip(errors_before));
        press(game_over.gameObject, "QuitButton");
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "NewMainMenu", 300);
        Assert.Null(GameManager.game_mode);
        Assert.Equal(tokens_before + 8, (int)Account.deul_tokens);
    }

    // The tutorial's level, and the Survival levels its last step hands over to.
    void tutorialScenes()
    {
        foreach (string level_name in new[] { "Brazil", "London", "CountrysideDay", "CountrysideNight", "Junkyard", "Russia" })
            scene(level_name, level);
        scene("TutorialSurvival", () =>
        {
            level();
            foreach (string prop in new[] { "BreakableWoodCrate", "BreakableBeerBottle", "BreakableVodkaBottle" })
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Breakables/" + prop), new Vector3(4, 2, 0), Quaternion.identity).name = prop;
            new GameObject("TutorialSurvivalScene").AddComponent<TutorialSurvivalScene>();
        });
    }

    // Starting the tutorial loads its level only (no random Survival level set up before it).
    static TutorialGameMode startTutorial()
    {
        var loaded = new List<string>();
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> record = (s, m) => loaded.Add(s.name);
        SceneManager.sceneLoaded += record;
        new GameObject("GameSelectUI").AddComponent<GameSelectUI>().playTutorial_Button();
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "TutorialSurvival" && UnityEngine.Object.FindObjectOfType<TransitionMessage>() != null, 20);
        SceneManager.sceneLoaded -= record;
        Assert.Equal(new[] { "TutorialSurvival" }, loaded);
        Engine.Frame();
        return Assert.IsType<TutorialGameMode>(GameManager.game_mode);
    }

    [Fact]
    public void Tutorial_steps_from_the_play_menu_to_Survival()
    {
        tutorialScenes();
        TutorialGameMode mode = startTutorial();
        TransitionMessage message = UnityEngine.Object.FindObjectOfType<TransitionMessage>();
        Text text = message.GetComponentInChildren<ErrorMessageUI>().error_message_text;
        var player = (Player_TutorialGameMode)GameMode.player_scripts[0];
        var ai = (AI_TutorialGameMode)GameMode.ai_scripts[0];
        Weapon weapon = player.handheld_item.GetComponent<Weapon>();
        Func<string, GameObject> prop = name => GameObject.Find(name);
        Action dismiss = () => { message.GetComponentInChildren<Button>().onClick.Invoke(); Engine.Frame(); };
        Func<GameObject, GameObject> shoot = target =>
        {
            int fired = weapon.active_projectiles.Count;
            touch(Screen.width * 0.75f);
            GameWorld.runUntil(() => weapon.active_projectiles.Count > fired, 120);
            GameObject bullet = weapon.active_projectiles.Last();
            hit(bullet, target);
            return bullet;
        };

        // Welcome; the props are hidden and the opponent is away.
        Assert.StartsWith("Welcome", text.text);
        Assert.Null(prop("BreakableBeerBottle"));
        Assert.False(ai.gameObject.activeSelf);
        dismiss();

        // The crate and bottle appear; shooting the bottle breaks it, then the next message shows.
        Assert.NotNull(prop("BreakableBeerBottle"));
        Assert.StartsWith("To shoot things", text.text);
        dismiss();
        Assert.False(message.gameObject.activeSelf);
        shoot(prop("BreakableBeerBottle").GetComponentInChildren<BreakableHealthState>().gameObject);
        Assert.True(prop("BreakableBeerBottle").GetComponent<Breakable>().was_broken);
        GameWorld.runUntil(() => message.gameObject.activeSelf, 120);
        Assert.StartsWith("Hey, not bad!", text.text);
        dismiss();

        // Another bottle to shoot.
        Assert.StartsWith("Here, shoot another", text.text);
        dismiss();
        shoot(prop("BreakableVodkaBottle").GetComponentInChildren<BreakableHealthState>().gameObject);
        GameWorld.runUntil(() => message.gameObject.activeSelf, 120);
        Assert.StartsWith("Nice!", text.text);
        dismiss();

        // The opponent appears; the player's gun is jammed (no ammo): trying to shoot says so.
        Assert.True(ai.gameObject.activeSelf);
        Assert.StartsWith("Now let's try an enemy", text.text);
        dismiss();
        int shots = weapon.active_projectiles.Count;
        touch(Screen.width * 0.75f);
        GameWorld.runUntil(() => message.gameObject.activeSelf, 200);
        Assert.Equal(shots, weapon.active_projectiles.Count);
        Assert.StartsWith("Surprised? Your gun jammed!", text.text);
        dismiss();
        Assert.StartsWith("In the real game", text.text);
        dismiss();

        // Unjammed: the shot kills the opponent, and the last message hands over to Survival.
        Assert.StartsWith("You're gun has unjammed", text.text);
        dismiss();
        shoot(ai.head);
        Assert.True(ai.is_dead);
        GameWorld.runUntil(() => message.gameObject.activeSelf, 120);
        Assert.StartsWith("Nice shooting!", text.text);
        dismiss();
        Assert.Null(GameManager.game_mode);
        Assert.IsType<NewSurvivalGameMode>(GameManager.new_game_mode);
    }

    [Fact]
    public void Tutorial_pause_resume_game_over_screen_and_quit_to_menu()
    {
        tutorialScenes();
        TutorialGameMode mode = startTutorial();
        TutorialGameModeOverlayUI overlay = ui<TutorialGameModeOverlayUI>();
        Assert.True(overlay.gameObject.activeInHierarchy);
        Assert.False(overlay.ammo_text.gameObject.activeSelf);

        // Pause and resume from the pause screen: time stops and runs again.
        PauseUI pause = ui<PauseUI>();
        Assert.True(pause.gameObject.activeInHierarchy);
        press(pause.gameObject, "PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameManager.findGameObjectInChildrenAndSelf(pause.gameObject, "PausePanel").activeSelf);
        press(pause.gameObject, "ResumeButton");
        Assert.Equal(1f, Time.timeScale);

        // The overlay's game-over timer shows the tutorial's game-over screen; play again hides it.
        overlay.enableGameOverUIAfterDelay(0.1f);
        GameWorld.runUntil(() => ui<TutorialGameModeGameOverUI>().gameObject.activeInHierarchy, 30);
        Engine.Frame();
        press(ui<TutorialGameModeGameOverUI>().gameObject, "PlayAgainButton");
        Assert.False(ui<TutorialGameModeGameOverUI>().gameObject.activeInHierarchy);

        // Quit from the pause screen: the account is saved, then the main menu, the mode gone.
        press(pause.gameObject, "PauseButton");
        press(pause.gameObject, "QuitButton");
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "NewMainMenu", 300);
        Assert.Null(GameManager.game_mode);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.gameObject.activeInHierarchy);
    }

    [Fact]
    public void PuppetMasters_puppets_hits_winner_and_game_over()
    {
        int errors_before = Engine.errors.Count;
        scene("Theater", () =>
        {
            level();
            GameObject camera = Camera.main.gameObject;
            camera.transform.position = new Vector3(0, 0, -10);
            child(camera, "CurtainCamera", typeof(Camera));
            new GameObject("PunchSound", typeof(AudioSource));
            new GameObject("TheatreSceneScript", typeof(TheatreScene));
        });

        pressMiniGame("Puppet Masters");
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "Theater" && GameMode.ai_scripts.Count == 1, 20);
        PuppetMastersGameMode mode = Assert.IsType<PuppetMastersGameMode>(GameManager.game_mode);
        var player = (Player_PuppetMastersGameMode)GameMode.player_scripts[0];
        var ai = (AI_PuppetMastersGameMode)GameMode.ai_scripts[0];
        Assert.Equal(BaseCharacter.CharacterSide.Left, player.character_side);

        // The curtains open, then the fight starts and the overlay shows both healths.
        GameWorld.runUntil(() => mode.isGameStarted(), 400);
        PuppetMastersGameModeOverlayUI overlay = ui<PuppetMastersGameModeOverlayUI>();
        Assert.False(overlay.start_message_text.gameObject.activeSelf);
        Assert.Equal("100", overlay.right_player_health.text);

        // The player's fist on the AI's head takes 10, his foot on its body 5 and drops tokens.
        Action<GameObject, GameObject> strike = (limb, part) =>
        {
            Engine.RunFrames(7);
            part.SendMessage("OnCollisionEnter2D", new Collision2D(limb.GetComponent<Collider2D>(), part.GetComponent<Collider2D>(), new ContactPoint2D(part.transform.position, Vector2.up)));
        };
        strike(player.back_wrist, ai.head);
        Assert.Equal(90, (int)ai.health);
        strike(player.front_ankle, ai.torso);
        Assert.Equal(85, (int)ai.health);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<DeulToken>());
        Engine.Frame();
        Assert.Equal("85", overlay.right_player_health.text);

        // Blows until the AI falls: the player wins and the game-over screen says so.
        while (!ai.is_dead && ai.health > -50) { strike(player.back_wrist, ai.head); Engine.Frame(); }
        Assert.True(ai.is_dead);
        Assert.True(mode.game_is_over);
        PuppetMastersGameModeGameOverUI game_over = ui<PuppetMastersGameModeGameOverUI>();
        Assert.True(game_over.gameObject.activeInHierarchy);
        Assert.Equal("Well Done! Again?", game_over.try_again_text.text);

        // Quit from the game-over screen.
        Engine.Frame();
        Assert.Empty(Engine.errors.Skip(errors_before));
        press(game_over.gameObject, "QuitButton");
        GameWorld.runUntil(() => SceneManager.GetActiveScene().name == "NewMainMenu", 300);
        Assert.Null(GameManager.game_mode);
    }
}
