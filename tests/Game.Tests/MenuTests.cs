/*
 * Tests the menu screens against the shared game world. Each test builds the child objects a
 * screen looks up by name, then adds the screen component. The tests press buttons, step frames
 * and assert on the texts shown and on static state: DeviceData, Account, Localizer and the stored
 * prefs. That state is shared by every test in the "Game" collection, so each test puts back what
 * it changed in a finally block, most often the language reset to US English. Loaders are
 * coroutines: they are started on a throwaway runner object and awaited with GameWorld.runUntil.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneObjects;

// Languages, messages of the day, the main menu and its account HUD, options,
// unlockables, statistics, credits and leaderboards, each from its entry on the shared world.
[Collection("Game")]
public class MenuTests
{
    /// <summary>
    /// The collection's shared fixture. Only its data_path and the AccountTests built from it are
    /// used here.
    /// </summary>
    readonly GameWorld world;

    /// <summary>
    /// xUnit makes a new MenuTests for each test but passes every one of them the same GameWorld.
    /// </summary>
    public MenuTests(GameWorld the_world) { world = the_world; }

    /// <summary>
    /// Has no behaviour of its own. StartCoroutine needs some MonoBehaviour instance to host a
    /// routine.
    /// </summary>
    public class CoroutineRunner : MonoBehaviour { }

    /// <summary>
    /// Each call leaves a new runner object in the scene. The routine only advances as frames run,
    /// so callers pump frames, usually with GameWorld.runUntil, until the loader's completion flag
    /// is set.
    /// </summary>
    static void run(IEnumerator routine)
    {
        new GameObject("MenuTestsRunner").AddComponent<CoroutineRunner>().StartCoroutine(routine);
    }

    /// <summary>
    /// The object's name matters more than its type, because the UI scripts find their texts by
    /// name.
    /// </summary>
    static Text text(GameObject parent, string name) { return child(parent, name, typeof(Text)).GetComponent<Text>(); }

    /// <summary>
    /// The child Text gives the button a label, so code that reads a button's text through
    /// GetComponentInChildren&lt;Text&gt; finds one. The unlockable tab counts at 396 are read that
    /// way.
    /// </summary>
    static Button button(GameObject parent, string name, string label = "Text")
    {
        GameObject go = child(parent, name, typeof(Image), typeof(Button));
        text(go, label);
        return go.GetComponent<Button>();
    }

    /// <summary>
    /// Goes through the game's own lookup, so a test reaches the same object the UI script found.
    /// </summary>
    static GameObject find(GameObject root, string name) { return GameManager.findGameObjectInChildrenAndSelf(root, name, true); }

    /// <summary>
    /// Writes the options record with only the language changed; every other argument is the
    /// current DeviceData value. The in-memory language_setting is not touched, so the saved value
    /// only takes effect when DeviceData is next loaded.
    /// </summary>
    static void saveLanguage(string language)
    {
        PlayerDatabase.saveOptions(language, DeviceData.physics_setting, DeviceData.quality_setting, DeviceData.gore_setting, DeviceData.chatter_setting, false, DeviceData.automattically_advance);
    }

    /// <summary>
    /// Resets both the saved and the in-memory language. Tests change one or the other, and
    /// resetting only one would leave either the next load or the current session in another
    /// language.
    /// </summary>
    static void useEnglish()
    {
        saveLanguage("US English");
        DeviceData.language_setting = "US English";
    }

    // The message-of-the-day panel as the scene holds it (inactive until the news button).
    static NewMessageOfTheDayUI buildMessageOfTheDayUI(GameObject parent)
    {
        // Created inactive, so the NewMessageOfTheDayUI added at 64 does not start up until the
        // menu opens the panel.
        GameObject panel = child(parent, "NewMessageOfTheDayUI");
        panel.SetActive(false);
        text(panel, "TitleText");
        text(panel, "MessageText");
        text(panel, "DatetimeText");
        button(panel, "PreviousMessageButton");
        button(panel, "NextMessageButton");
        button(panel, "MessageOfTheDayCloseButton");
        return panel.AddComponent<NewMessageOfTheDayUI>();
    }

    static OptionsUI buildOptionsUI(GameObject parent)
    {
        // Built inactive, as the scene holds it. A test activates it once the fields below are
        // assigned.
        GameObject panel = child(parent, "OptionsUI");
        panel.SetActive(false);
        OptionsUI options = panel.AddComponent<OptionsUI>();
        // Each name yields both a child object and the OptionsUI field of the same name pointing
        // at it. For "gore" that is a gore_button object assigned to the field gore_button.
        foreach (string name in new[] { "language", "gore", "chatter", "auto_advance", "close" })
            set(options, name + "_button", button(panel, name + "_button"));
        foreach (string name in new[] { "language", "gore", "chatter", "auto_advance" })
            set(options, name + "_text", text(panel, name + "_text"));
        // A Unity Slider ranges from 0 to 1 by default and clamps its value to that range. The
        // quality slider's maximum is therefore raised to 5 right after this loop, or the value 2
        // set at 354 would be clamped to 1.
        foreach (string name in new[] { "quality", "master_volume", "music_volume", "sound_volume", "voice_volume", "ambient_volume" })
            set(options, name + "_slider", child(panel, name + "_slider", typeof(Slider)).GetComponent<Slider>());
        ((Slider)typeof(OptionsUI).GetField("quality_slider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(options)).maxValue = 5;
        return options;
    }

    static UnlockablesUI buildUnlockablesUI(GameObject parent)
    {
        GameObject panel = child(parent, "UnlockablesUI");
        panel.SetActive(false);
        child(panel, "UnlockablesContent", typeof(GridLayoutGroup));
        // The screen writes each category's count into the label of its tab, for example
        // "Characters  (3/10)" with two spaces, as asserted at 396.
        foreach (string tab in new[] { "Characters", "FashionItems", "Weapons", "BulletTrails", "Gifts", "Breakables", "Levels", "Achievements" })
            button(panel, tab + "CategoryButton");
        text(panel, "UnlockableItemNameText");
        text(panel, "UnlockableItemDescriptionText");
        text(panel, "PercentageObtainedText");
        return panel.AddComponent<UnlockablesUI>();
    }

    // NewMainMenuUI with the children it looks up and its screens (inactive) below it.
    static NewMainMenuUI buildMainMenu()
    {
        // The root stays inactive while it is filled. NewMainMenuUI, added at 116, then starts up
        // only at 117, when every child it looks up already exists.
        GameObject root = new GameObject("NewMainMenuUI");
        root.SetActive(false);
        GameObject canvas = child(root, "MainMenuCanvas");
        text(canvas, "SupportEmail");
        child(root, "LogoutUI").SetActive(false);
        // The canvas buttons are found by name: press(menu.gameObject, name) in the tests uses
        // exactly these names.
        foreach (string name in new[] { "MessageOfTheDayButton", "ShopButton", "LootCrateButton", "PlayButton", "CustomizeButton", "RecordButton", "OptionsButton", "DemoItemsButton", "QuitButton", "StatsButton" })
            button(canvas, name);
        text(canvas, "MessageOfTheDayNumber");
        text(canvas, "LootCrateNewItemsAmountNumber");
        // The message panel sits under the root, not the canvas, so hiding the canvas does not
        // hide it.
        buildMessageOfTheDayUI(root);
        // Each screen is an inactive panel named after its type. The tests find it with
        // GetComponentInChildren<T>(true), which also returns inactive objects.
        foreach (Type screen in new[] { typeof(ShopUI), typeof(LootCrateUI), typeof(GameSelectUI), typeof(CustomizeUI), typeof(DemoItemsUI) })
        {
            GameObject panel = child(root, screen.Name);
            panel.SetActive(false);
            panel.AddComponent(screen);
        }
        buildOptionsUI(root);
        buildUnlockablesUI(root);
        NewMainMenuUI menu = root.AddComponent<NewMainMenuUI>();
        // Activating the root starts the menu's setup, including the message-of-the-day load that
        // fills the badge.
        root.SetActive(true);
        return menu;
    }


    // The Russian package is fetched and stored; setLanguage switches the bundled texts and the
    // item names.
    [Fact]
    public void RussianPackageIsFetchedAndLanguagesSwitch()
    {
        // With the stored Russian text removed and the stored version set to 0, no cached package
        // can satisfy the load. The asserts then show that the package was fetched and written
        // back under the "Russian" key, with the downloaded flag set.
        ObscuredPrefs.DeleteKey("Russian");
        ObscuredPrefs.SetInt("localization_version", 0);
        run(LocalizationInformation.loadLocalizationData.callAsync());
        GameWorld.runUntil(() => LocalizationInformation.loading_is_complete);
        Assert.Contains("Пули", ObscuredPrefs.GetString("Russian", ""));
        Assert.True(ObscuredPrefs.GetBool("has_downloaded_localization_package"));
        LocalizationInformation.LocalizationPackage cached = null;
        // The assertion on the next line relies on the callback having run before
        // fetchLocalizationPackage_Prefs returns.
        FetchLocalizationPackageAPI.fetchLocalizationPackage_Prefs((errors, actions, package) => cached = package);
        Assert.Contains("Пули", cached.Russian);   // the offline path and a current version read the cached package

        // A bare label at the scene root. The test expects setLanguage to rewrite Text objects
        // already present, chosen by the object's name.
        Text label = text(null, "PlayButtonText");
        try
        {
            Localizer.setLanguage("Russian");
            Assert.Equal("Russian", (string)Localizer.current_language_name);
            Assert.Equal("Играть", label.text);
            Assert.Equal("Песчаный орёл", (string)Localizer.getLocalizedString("WeaponNameText", "Sandy Eagle", "Sandy Eagle"));
            Assert.Equal("Большой человек в больших сапогах.", (string)Localizer.getLocalizedString("CharacterDescriptionText", "Bob", "A big man in big boots."));

            Localizer.setLanguage("US English");
            Assert.Equal("Play", label.text);
            Assert.Equal("Sandy Eagle", (string)Localizer.getLocalizedString("WeaponNameText", "Sandy Eagle", "Sandy Eagle"));
        }
        finally
        {
            // Runs even when an assertion fails, so later tests never start in Russian.
            Localizer.setLanguage("US English");
            UnityEngine.Object.Destroy(label.gameObject);
        }
    }

    // A saved Russian language gets its translations at the next start (the start's loaders
    // again, the Localizer as a new process has it), and that start works with the server gone.
    [Fact]
    public void SavedRussianIsAppliedAtTheNextStartAlsoOffline()
    {
        // Only the saved record says Russian; the in-memory setting is left alone, so the language
        // must come from the DeviceData load below.
        saveLanguage("Russian");
        try
        {
            set(typeof(Localizer), "load_counter", (ObscuredInt)0);
            set(typeof(Localizer), "localization_definition_nodes", null);
            // load_counter and the definition nodes were cleared just above, so the Localizer
            // starts as it would in a new process. Both loaders run as separate coroutines, and
            // the wait covers both.
            run(DeviceData.loadDeviceData.callAsync());
            run(LocalizationInformation.loadLocalizationData.callAsync());
            GameWorld.runUntil(() => DeviceData.loading_is_complete && LocalizationInformation.loading_is_complete);
            Assert.Equal("Russian", (string)Localizer.current_language_name);
            Assert.Equal("Пули", (string)Localizer.getLocalizedString("CharacterNameText", "Pooli", "Pooli"));

            // A fresh directory for each run. The copied prefs.json carries the saved Russian
            // setting to the started host without sharing the world's own data directory.
            string copy = Path.Combine(Path.GetTempPath(), "menu-offline-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(copy);
            File.Copy(Path.Combine(world.data_path, "prefs.json"), Path.Combine(copy, "prefs.json"));
            // The host is pointed at a loopback address the test treats as having no server, so
            // its start has to succeed from the stored data alone.
            string output = startHost(copy, "http://127.0.0.1:1/");
            // The host's output begins with its exit line and then the scene it reached.
            Assert.StartsWith("exit 0\nScene: NewMainMenu", output);
            Assert.Contains("Language: Russian", output);
        }
        finally
        {
            useEnglish();
        }
    }

    // The messages load in the player's language, page, are marked read on close, and the
    // menu badge counts the unread ones.
    [Fact]
    public void MessagesOfTheDayPageAndAreMarkedRead()
    {
        // An empty list of viewed ids makes every message unread, so the badge should reach 3.
        PrefManager.saveObjectToPrefs("viewed_message_of_the_days", JSON.Parse("{\"message_of_day_ids\":[]}"), "message_of_the_day_data");
        NewMainMenuUI menu = buildMainMenu();
        try
        {
            Text badge = find(menu.gameObject, "MessageOfTheDayNumber").GetComponent<Text>();
            // The badge is filled only after the messages load asynchronously, hence the wait
            // instead of a direct check.
            GameWorld.runUntil(() => badge.text == "3");

            // Opening shows "Augments". Next leaves it there, so paging stops at that end, and
            // Previous moves to "New scenes".
            press(menu.gameObject, "MessageOfTheDayButton");
            GameObject panel = menu.GetComponentInChildren<NewMessageOfTheDayUI>(true).gameObject;
            Text title = find(panel, "TitleText").GetComponent<Text>();
            Assert.Equal("Augments", title.text);
            press(panel, "NextMessageButton");
            Assert.Equal("Augments", title.text);
            press(panel, "PreviousMessageButton");
            Assert.Equal("New scenes", title.text);
            press(panel, "MessageOfTheDayCloseButton");
            Assert.False(panel.activeSelf);
            // Only the two messages shown, ids 2 and 3, are marked read on close. The badge drops
            // from 3 unread to 3 - 2 = 1.
            Assert.Equal(new[] { 2, 3 }, PlayerDatabase.getViewedMessageOfTheDayIds().OrderBy(i => i));
            Assert.Equal("1", badge.text);

            // Only the in-memory language changes. Reopening fetches the messages again, now in
            // Russian, and the title is awaited because that load is asynchronous.
            DeviceData.language_setting = "Russian";
            press(menu.gameObject, "MessageOfTheDayButton");
            GameWorld.runUntil(() => title.text == "Примочки");
        }
        finally
        {
            DeviceData.language_setting = "US English";
            UnityEngine.Object.Destroy(menu.gameObject);
            // Reloads the messages in English so later tests see the data they expect.
            run(MessageOfTheDayInformation.loadMessageOfTheDayData.callAsync(null));
            GameWorld.runUntil(() => MessageOfTheDayInformation.loading_is_complete);
        }
    }

    // Going back to the menu keeps the interstitial countdown the duels advanced: the
    // messages' ad data fills it once a session.
    [Fact]
    public void MenuVisitKeepsTheInterstitialCountdown()
    {
        // The loaded message data sets the original countdown value, which must be 3 for this
        // check to mean anything.
        run(MessageOfTheDayInformation.loadMessageOfTheDayData.callAsync(null));
        GameWorld.runUntil(() => MessageOfTheDayInformation.loading_is_complete);
        Assert.Equal(3, (int)Account.levels_till_next_interstitial_original_value);
        // Stands for duels having counted the interstitial countdown down to 1 before the return
        // to the menu.
        Account.levels_till_next_interstitial = 1;
        NewMainMenuUI menu = buildMainMenu();
        try
        {
            // Building the menu starts another message load. Once it completes, the countdown must
            // still be 1 and not the original 3.
            GameWorld.runUntil(() => MessageOfTheDayInformation.loading_is_complete);
            Assert.Equal(1, (int)Account.levels_till_next_interstitial);
        }
        finally
        {
            // Restores the full countdown so later tests start from the loaded value.
            Account.levels_till_next_interstitial = Account.levels_till_next_interstitial_original_value;
            UnityEngine.Object.Destroy(menu.gameObject);
        }
    }

    // Each main-menu button opens its screen; crates need a crate; quit asks first.
    [Fact]
    public void MainMenuButtonsOpenTheirScreens()
    {
        // The static loot-box screen reference and the crate count are saved here and put back in
        // finally, since the presses below can change them.
        object loot_box_ui = ContentUnlocker.loot_box_ui_script;
        int crates = Account.loot_crates;
        NewMainMenuUI menu = buildMainMenu();
        try
        {
            // A filled badge means the menu's message load has completed, so its setup is done
            // before any button is pressed.
            GameWorld.runUntil(() => find(menu.gameObject, "MessageOfTheDayNumber").GetComponent<Text>().text != "");
            // Each pair is a button and the panel it must open. Each panel is hidden again after
            // its check, so the next check starts from a hidden panel.
            foreach (var (name, panel) in new (string, GameObject)[] {
                ("MessageOfTheDayButton", menu.GetComponentInChildren<NewMessageOfTheDayUI>(true).gameObject), ("ShopButton", menu.GetComponentInChildren<ShopUI>(true).gameObject),
                ("PlayButton", menu.GetComponentInChildren<GameSelectUI>(true).gameObject), ("CustomizeButton", menu.GetComponentInChildren<CustomizeUI>(true).gameObject),
                ("OptionsButton", menu.GetComponentInChildren<OptionsUI>(true).gameObject), ("DemoItemsButton", menu.GetComponentInChildren<DemoItemsUI>(true).gameObject),
                ("StatsButton", menu.GetComponentInChildren<UnlockablesUI>(true).gameObject) })
            {
                press(menu.gameObject, name);
                Assert.True(panel.activeSelf, name);
                panel.SetActive(false);
            }
            // The customize screen hides the main canvas; showing it again lets the crate checks
            // test whether the canvas stays visible.
            Assert.False(menu.main_menu_canvas_object.activeSelf); // customize replaces the menu
            menu.showMainMenuCanvas();

            // With 0 crates the press shows a message window and keeps the canvas. With 1 crate it
            // opens the crate screen and hides the canvas.
            Account.loot_crates = 0;
            press(menu.gameObject, "LootCrateButton");
            MessageWindowUI message = UnityEngine.Object.FindObjectOfType<MessageWindowUI>();
            Assert.Equal("You have no crates to open.", message.GetComponentInChildren<Text>().text);
            message.gameObject.SetActive(false);
            Assert.True(menu.main_menu_canvas_object.activeSelf);
            Account.loot_crates = 1;
            press(menu.gameObject, "LootCrateButton");
            Assert.True(menu.GetComponentInChildren<LootCrateUI>(true).gameObject.activeSelf);
            Assert.False(menu.main_menu_canvas_object.activeSelf);
            menu.GetComponentInChildren<LootCrateUI>(true).gameObject.SetActive(false);

            // Quit only sets Engine.quit_requested after the confirmation window's YesButton, not
            // on the first press.
            press(menu.gameObject, "QuitButton");
            Assert.False(Engine.quit_requested);
            AreYouSureWindowUI window = UnityEngine.Object.FindObjectOfType<AreYouSureWindowUI>();
            Assert.Equal("Are you sure you want to quit the game?", window.GetComponentInChildren<Text>().text);
            press(window.gameObject, "YesButton");
            Assert.True(Engine.quit_requested);
        }
        finally
        {
            Engine.quit_requested = false;
            Account.loot_crates = crates;
            ContentUnlocker.loot_box_ui_script = (LootCrateUI)loot_box_ui;
            UnityEngine.Object.Destroy(menu.gameObject);
            // Unity destroys objects at the end of a frame, so a frame is run for the menu to be
            // gone before the next test.
            Engine.Frame();
        }
    }

    // The account HUD shows name, tokens, level and the log-in label, in the current language.
    [Fact]
    public void AccountHudShowsTheAccount()
    {
        // Built inactive so that AccountInfoOverlayUI, added at 310, starts only after its
        // children exist.
        GameObject hud = new GameObject("AccountInfoOverlayUI");
        hud.SetActive(false);
        child(child(hud, "Flag"), "Image", typeof(Image));
        Text name = text(hud, "PlayerNickName");
        Text tokens = text(hud, "DeulTokensText");
        Text level = text(hud, "PlayerLevelValue");
        child(hud, "LogoutButton", typeof(Button));
        Text login = text(hud, "LogInLogOutButtonText");
        hud.AddComponent<AccountInfoOverlayUI>();
        // The token count is taken before adding 7 without any modifier, so the expected text is
        // exactly start_tokens + 7.
        int start_tokens = Account.deul_tokens;
        try
        {
            hud.SetActive(true);
            Account.addDeulTokensWithoutModifier(7);
            // The texts are checked only after frames have run. The HUD shows the new tokens and
            // level after frames pass, not at the moment of the change.
            Engine.Frame();
            Engine.Frame();
            Assert.Equal(("Guest", (start_tokens + 7).ToString(), ExperienceManager.player_level.ToString(), "Log In"), (name.text, tokens.text, level.text, login.text));

            DeviceData.language_setting = "Russian";
            Engine.Frame();
            // Name, login label and flag sprite all follow the in-memory language after one more
            // frame.
            Assert.Equal(("Гость", "Войти", "RussianFlag"), (name.text, login.text, hud.GetComponentInChildren<Image>().sprite.name));
        }
        finally
        {
            DeviceData.language_setting = "US English";
            // Takes back exactly the 7 tokens added, leaving the balance as it was.
            Account.removeDeulTokens(7);
            UnityEngine.Object.Destroy(hud);
            Engine.Frame();
        }
    }

    // The options apply through DeviceData, are saved on close and read back by the next load.
    [Fact]
    public void OptionsAreAppliedSavedAndReadBack()
    {
        // A null parent puts the options panel at the scene root.
        OptionsUI options = buildOptionsUI(null);
        GameObject panel = options.gameObject;
        // The settings the presses change are recorded first, so the finally block can restore
        // them.
        string gore = DeviceData.gore_setting, chatter = DeviceData.chatter_setting;
        bool advance = DeviceData.automattically_advance;
        int quality = DeviceData.quality_setting;
        float master = AudioManager.instance.getVolume(AudioManager.SoundType.Master);
        try
        {
            panel.SetActive(true);
            // Each press moves its option one step from the current value. From US English, the
            // language goes to Russian, gore to "Baby Mode" and chatter to "Incessant", and
            // auto-advance flips. Its text is the Russian label of the new state because the
            // language press came first.
            press(panel, "language_button");
            press(panel, "gore_button");
            press(panel, "chatter_button");
            press(panel, "auto_advance_button");
            Assert.Equal("Russian", (string)Localizer.current_language_name);
            Assert.Equal(("Russian", "Baby Mode", "Incessant", advance ? "Выкл" : "Вкл"),
                (find(panel, "language_text").GetComponent<Text>().text, find(panel, "gore_text").GetComponent<Text>().text,
                 find(panel, "chatter_text").GetComponent<Text>().text, find(panel, "auto_advance_text").GetComponent<Text>().text));
            // The values apply through the sliders' change handlers. After one frame the quality
            // level is 2 and the master volume is 0.25.
            find(panel, "quality_slider").GetComponent<Slider>().value = 2;
            find(panel, "master_volume_slider").GetComponent<Slider>().value = 0.25f;
            Engine.Frame();
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(0.25f, (float)AudioManager.instance.getVolume(AudioManager.SoundType.Master));
            // Closing the panel is what saves the options; the load below reads them back.
            press(panel, "close_button");
            Assert.False(panel.activeSelf);

            // Gore and auto-advance are put back in memory before loading, so the assertion can
            // only pass if the load returns the saved values.
            DeviceData.gore_setting = gore;
            DeviceData.automattically_advance = advance;
            run(DeviceData.loadDeviceData.callAsync());
            GameWorld.runUntil(() => DeviceData.loading_is_complete);
            Assert.Equal(("Russian", "Baby Mode", "Incessant", !advance, 2, 0.25f),
                ((string)DeviceData.language_setting, (string)DeviceData.gore_setting, (string)DeviceData.chatter_setting,
                 (bool)DeviceData.automattically_advance, (int)DeviceData.quality_setting, (float)DeviceData.master_volume));
        }
        finally
        {
            UnityEngine.Object.Destroy(panel);
            DeviceData.gore_setting = gore;
            DeviceData.chatter_setting = chatter;
            DeviceData.automattically_advance = advance;
            DeviceData.quality_setting = quality;
            // Restores the master volume and stores it, so the next load does not bring back 0.25.
            AudioManager.instance.setVolume(master, AudioManager.SoundType.Master);
            AudioManager.instance.saveAudioSettings();
            useEnglish();
        }
    }

    // The unlockables screen counts and shows the unlocked items, hides the locked ones' text.
    [Fact]
    public void UnlockablesListLockedAndUnlocked()
    {
        UnlockablesUI unlockables = buildUnlockablesUI(null);
        GameObject panel = unlockables.gameObject;
        try
        {
            panel.SetActive(true);
            Engine.Frame();
            int characters = CharacterInventory.character_definitions.Count;
            int unlocked = CharacterInventory.unlocked_characters.Count;
            // Both a locked and an unlocked character must exist, or the selections at 401 and 405
            // would find nothing.
            Assert.True(unlocked > 0 && unlocked < characters);
            Assert.Equal("Characters  (" + unlocked + "/" + characters + ")", find(panel, "CharactersCategoryButton").GetComponentInChildren<Text>().text);
            UnlockableUI[] shown = panel.GetComponentsInChildren<UnlockableUI>();
            Assert.Equal(characters, shown.Length);
            Assert.Equal("Select A Character", find(panel, "UnlockableItemNameText").GetComponent<Text>().text);

            // An unlocked row shows its name and its definition's description. A locked row,
            // selected at 405, shows "???" for both.
            UnlockableUI open = shown.First(u => u.is_unlocked);
            open.objectSelect_Button();
            Assert.Equal((string)open.unlockable_name, find(panel, "UnlockableItemNameText").GetComponent<Text>().text);
            Assert.Equal((string)CharacterInventory.character_definitions[open.unlockable_name].description, find(panel, "UnlockableItemDescriptionText").GetComponent<Text>().text);
            shown.First(u => !u.is_unlocked).objectSelect_Button();
            Assert.Equal(("???", "???"), (find(panel, "UnlockableItemNameText").GetComponent<Text>().text, find(panel, "UnlockableItemDescriptionText").GetComponent<Text>().text));

            // The weapons tab replaces the rows: their count is the number of weapon definitions,
            // and every row has the type WeaponInventory.
            unlockables.weaponsTab_Button();
            Assert.Equal(WeaponInventory.weapon_definitions.Count, panel.GetComponentsInChildren<UnlockableUI>().Length);
            Assert.All(panel.GetComponentsInChildren<UnlockableUI>(), u => Assert.Equal(typeof(WeaponInventory), u.type));
            // The text must be a bare integer. The range 1 to 99 rules out both nothing and
            // everything obtained.
            int percentage = int.Parse(find(panel, "PercentageObtainedText").GetComponent<Text>().text);
            Assert.InRange(percentage, 1, 99);
        }
        finally
        {
            UnityEngine.Object.Destroy(panel);
            Engine.Frame();
        }
    }

    /// <summary>
    /// The prefab stays active in the scene; its caller destroys it. Each named field of the row
    /// component gets a Text child of the same name.
    /// </summary>
    static GameObject rowPrefab<T>(params string[] fields) where T : MonoBehaviour
    {
        GameObject prefab = new GameObject(typeof(T).Name);
        T row = prefab.AddComponent<T>();
        foreach (string field in fields) set(row, field, text(prefab, field));
        return prefab;
    }

    // The texts of one field of the active rows under a panel, in order.
    static string[] rows<T>(GameObject panel, Func<T, Text> field)
    {
        // Without the includeInactive flag, inactive rows are skipped. The order is the hierarchy
        // order, top to bottom.
        return panel.GetComponentsInChildren<T>().Select(r => field(r).text).ToArray();
    }

    // The statistics screen shows what the server worked out from the play sessions: a Survival
    // run recorded in a new start's session, saved as an account's, fetched on a device without its copy.
    [Fact]
    public void StatisticsScreenShowsTheRecordedStatistics()
    {
        // A new play session before the run means the session holds only this one Survival run.
        StatisticRecorder.initializePlaySession();
        SurvivalTests.prepare();
        NewSurvivalGameMode survival = SurvivalTests.startRun();
        SurvivalTests.shootEnemy(survival);
        SurvivalTests.tapToContinue();
        SurvivalTests.untilNextDuel(survival, 2);
        SurvivalTests.endRun();
        // The run's single round has exactly one reaction time, which Single() enforces. It is the
        // value expected at 464.
        float reaction_time = StatisticRecorder.play_session_stat.survival_game_mode_runs.Single().survival_game_mode_rounds[0].reaction_times.Single();
        // Shares the world fixture and is disposed in finally, which undoes its login.
        AccountTests account = new AccountTests(world);
        GameObject screen = new GameObject("StatisticsUI");
        screen.SetActive(false);
        StatisticsUI statistics = screen.AddComponent<StatisticsUI>();
        statistics.statistics_panel_object = child(screen, "Panel");
        GameObject prefab = rowPrefab<StatisticUI>("statistic_name_text", "statistic_value_text");
        statistics.statistic_ui_prefab = prefab;
        try
        {
            // The account is saved and its local copy dropped before loading. The screen can then
            // only show statistics that came back from the server.
            string username = AccountTests.createAccount();
            account.loginThroughTheScreen(username);
            AccountTests.save();
            AccountTests.dropLocalCopy(username);
            account.load();
            screen.SetActive(true);
            Assert.Equal(new[] { "Duels Won", "Longest Run", "Average Reaction Time", "Last Played" }, rows<StatisticUI>(statistics.statistics_panel_object, r => r.statistic_name_text));
            // One duel won, a longest run of 1, the recorded reaction time and the session's end
            // time, each in ToString form.
            Assert.Equal(new[] { "1", "1", reaction_time.ToString(), StatisticRecorder.play_session_stat.end_datetime.ToString() }, rows<StatisticUI>(statistics.statistics_panel_object, r => r.statistic_value_text));
            // Hiding the screen removes its rows; the count reaches 0 only after a frame, once
            // Unity's deferred destroy has run.
            screen.SetActive(false);
            Engine.Frame();
            Assert.Equal(0, statistics.statistics_panel_object.transform.childCount);
        }
        finally
        {
            account.Dispose();
            UnityEngine.Object.Destroy(screen);
            UnityEngine.Object.Destroy(prefab);
            Engine.Frame();
        }
    }

    // The credits screen lists the credits; the leaderboards fill their rows and switch boards.
    [Fact]
    public void CreditsAndLeaderboardsFillTheirRows()
    {
        // The screens are active from the start. Their Start only runs at the frame at 497, after
        // the panels and prefabs below have been assigned.
        GameObject credits_screen = new GameObject("CreditsUI");
        CreditsUI credits = credits_screen.AddComponent<CreditsUI>();
        credits.credits_panel_object = child(credits_screen, "Panel");
        GameObject credit_prefab = rowPrefab<CreditUI>("name_text", "description_text");
        credits.credit_ui_prefab = credit_prefab;

        GameObject boards_screen = new GameObject("LeaderboardsUI");
        LeaderboardsUI boards = boards_screen.AddComponent<LeaderboardsUI>();
        boards.leaderboards_content_panel = child(boards_screen, "Content");
        foreach (string tab in new[] { "daily", "weekly", "monthly", "lifetime", "champions" })
            set(boards, tab + "_tab", button(boards_screen, tab + "_tab").gameObject);
        GameObject leader_prefab = rowPrefab<LeaderboardsLeaderUI>("position_text", "name_text", "score_text");
        boards.leaderboards_leader_ui_prefab = leader_prefab;
        try
        {
            Engine.Frame();
            string[] names = rows<CreditUI>(credits.credits_panel_object, r => r.name_text);
            Assert.Equal(6, names.Length);
            Assert.Equal(("Bluepeak Publishing", "Publishing"), (names[0], rows<CreditUI>(credits.credits_panel_object, r => r.description_text)[0]));

            GameObject content = boards.leaderboards_content_panel;
            // The content panel holds 80 rows, but only the 20 active ones, for the daily board,
            // are counted by rows().
            Assert.Equal(80, content.transform.childCount);
            string[] leaders = rows<LeaderboardsLeaderUI>(content, r => r.name_text);
            Assert.Equal((20, "1", "Daily Player 1", "80"), (leaders.Length, rows<LeaderboardsLeaderUI>(content, r => r.position_text)[0], leaders[0], rows<LeaderboardsLeaderUI>(content, r => r.score_text)[0]));
            // Switching tabs changes which rows are active. All weekly names start with "Weekly
            // Player", and the second row scores 139.
            boards.weeklyTab_Button();
            Assert.All(rows<LeaderboardsLeaderUI>(content, r => r.name_text), n => Assert.StartsWith("Weekly Player", n));
            Assert.Equal("139", rows<LeaderboardsLeaderUI>(content, r => r.score_text)[1]);
            // The champions board has no active rows.
            boards.championsTab_Button();
            Assert.Empty(rows<LeaderboardsLeaderUI>(content, r => r.name_text));
        }
        finally
        {
            // The prefabs are scene objects too, so they are destroyed along with the screens.
            foreach (GameObject go in new[] { credits_screen, credit_prefab, boards_screen, leader_prefab }) UnityEngine.Object.Destroy(go);
            Engine.Frame();
        }
    }

    // The old main menu as its scene holds it: the UI manager and the menu manager on one object,
    // the account HUD, the menu panel, and the welcome and login panels (hidden).
    static (GameObject root, GameObject welcome, GameObject login) buildOldMainMenu()
    {
        // Kept inactive until 542 so the managers start only after every field and child has been
        // assigned.
        GameObject root = new GameObject("MainMenuUIManager");
        root.SetActive(false);
        NonStaticUIManager ui_manager = root.AddComponent<NonStaticUIManager>();
        foreach (string prefab in new[] { "error_message_ui", "are_you_sure_ui", "raycast_blocker_ui" })
            set(ui_manager, prefab + "_prefab", child(root, prefab));
        GameObject crates = child(root, "LootCrateNotification", typeof(Image));
        text(crates, "Text");
        ui_manager.loot_crate_notification_ui_object = crates;
        GameObject hud = child(root, "AccountInfoOverlayUI");
        child(child(hud, "Flag"), "Image", typeof(Image));
        foreach (string name in new[] { "PlayerNickName", "DeulTokensText", "PlayerLevelValue", "LogInLogOutButtonText" }) text(hud, name);
        child(hud, "LogoutButton", typeof(Button));
        hud.AddComponent<AccountInfoOverlayUI>();
        MainMenuUIManager manager = root.AddComponent<MainMenuUIManager>();
        set(manager, "game_version", text(root, "GameVersion"));
        manager.main_menu_ui = child(root, "MainMenuUI");
        manager.welcome_message_ui = child(root, "WelcomeMessageUI", typeof(WelcomeMessageUI));
        manager.login_ui = child(root, "LoginUI");
        // All three panels start hidden, so whatever is visible afterwards was opened by the
        // manager.
        foreach (GameObject panel in new[] { manager.main_menu_ui, manager.welcome_message_ui, manager.login_ui }) panel.SetActive(false);
        root.SetActive(true);
        return (root, manager.welcome_message_ui, manager.login_ui);
    }

    // A guest's first main menu shows the welcome message; the next one opens the login panel.
    [Fact]
    public void WelcomeMessageShowsOnce()
    {
        // Clearing the seen flag makes the first menu below count as the guest's first visit.
        ObscuredPrefs.DeleteKey("has_seen_welcome_message");
        var menus = new System.Collections.Generic.List<GameObject>();
        try
        {
            var (first, welcome, login) = buildOldMainMenu();
            // The error message object is collected along with the root so the finally block
            // destroys both.
            menus.AddRange(new[] { first, first.GetComponent<NonStaticUIManager>().error_message_ui });
            Engine.Frame();
            // The first menu shows the welcome panel, not the login panel, and sets the seen flag.
            Assert.Equal((true, false), (welcome.activeSelf, login.activeSelf));
            UnityEngine.Object.Destroy(first);
            // The frame lets the first menu's destruction complete before the second is built.
            Engine.Frame();

            var (second, welcome_again, login_again) = buildOldMainMenu();
            menus.AddRange(new[] { second, second.GetComponent<NonStaticUIManager>().error_message_ui });
            Engine.Frame();
            // With the flag set, the second menu opens the login panel instead of the welcome
            // message.
            Assert.Equal((false, true), (welcome_again.activeSelf, login_again.activeSelf));
        }
        finally
        {
            // Removes the flag again so the outcome does not depend on test order.
            ObscuredPrefs.DeleteKey("has_seen_welcome_message");
            foreach (GameObject menu in menus) UnityEngine.Object.Destroy(menu);
            Engine.Frame();
        }
    }

    // Volumes saved at one start reach the mixers when the next start loads the device data.
    [Fact]
    public void SavedVolumesReachTheMixersAfterALoad()
    {
        // The order of this array pairs each type with its saved value in the assertion: 0.3 is
        // expected for Master, and so on up to 0.7 for Voice.
        var types = new[] { AudioManager.SoundType.Master, AudioManager.SoundType.Music, AudioManager.SoundType.Sound, AudioManager.SoundType.Ambient, AudioManager.SoundType.Voice };
        float[] before = types.Select(t => (float)AudioManager.instance.getVolume(t)).ToArray();
        try
        {
            // Only the stored settings change here; the mixers get the values through the
            // DeviceData load that follows.
            PlayerDatabase.saveAudioSettings(0.3f, 0.4f, 0.5f, 0.6f, 0.7f);
            run(DeviceData.loadDeviceData.callAsync());
            GameWorld.runUntil(() => DeviceData.loading_is_complete);
            Assert.Equal(new[] { 0.3f, 0.4f, 0.5f, 0.6f, 0.7f }, types.Select(t => (float)AudioManager.instance.getVolume(t)));
        }
        finally
        {
            // Puts back each type's volume and stores the settings, so the next load does not
            // reapply the test values.
            for (int i = 0; i < types.Length; i++) AudioManager.instance.setVolume(before[i], types[i]);
            AudioManager.instance.saveAudioSettings();
        }
    }
}
