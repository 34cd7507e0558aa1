/*
 * Exercises the game's shops, crates, levels, skills, achievements, demo loans and augments by
 * building the screens a scene would hold, pressing their handlers directly and stepping the
 * engine with Engine.Frame, Engine.RunFrames or GameWorld.runUntil. Results are checked in three
 * places: the static inventories and Account, the texts on the screens, and the guest's snapshot
 * read back from the saved prefs. All tests share one world through the "Game" collection, so each
 * test puts back what it changed in a finally block. The helpers give the reflection access,
 * message window reads, token setting and refused-save check that the tests share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneObjects;

// Shop, loot crates, skills, achievements, experience, demo items and augments, each driven from
// the screen handler a player reaches, in the shared world at the main menu.
[Collection("Game")]
public class EconomyTests
{
    /// <summary>
    /// The GameWorld parameter ties each test to the collection's shared world; nothing is stored,
    /// because the tests reach that world through statics.
    /// </summary>
    public EconomyTests(GameWorld world)
    {
    }

    // ---- helpers: screen objects as a scene would hold them ----

    static object call(object target, string method)
    {
        // Looks the method up by name, public or not, with no parameters passed, so a test can
        // press a handler a screen keeps private, such as "lootCrate_Button". An unknown name
        // makes GetMethod return null, so the test fails with a NullReferenceException here.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }

    /// <summary>
    /// Reads a static field of any visibility with null as the instance. The caller casts the
    /// result; for ContentUnlocker's crate pool this is the same List the game draws from, so
    /// trimming it changes what crates can hold.
    /// </summary>
    static object staticField(Type type, string field)
    {
        return type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
    }

    // The guest's snapshot as PlayerDatabase.saveAllAccountData left it in the saved prefs.
    static SaveAllAccountDataAPI.AllAccountData saved()
    {
        // Parses the JSON saved under "account_data" and takes the first non-null entry whose
        // username matches the current account. First throws when there is no such entry, so a
        // test that expects a save fails at this point if none was written.
        var accounts = JsonUtility.FromJson<SaveAllAccountDataAPI.AccountData>(ObscuredPrefs.GetString("account_data", null));
        return accounts.accounts.First(a => a != null && a.username == Account.username);
    }

    /// <summary>
    /// Returns the message text while the window is active and null while it is hidden;
    /// GameWorld.runUntil(() =&gt; messageShown() != null) relies on that null to wait for a
    /// message.
    /// </summary>
    static string messageShown()
    {
        // The window is one object held in a private static of UIManager; its first Text child
        // holds the message.
        var window = (MessageWindowUI)staticField(typeof(UIManager), "message_window_ui");
        return window.gameObject.activeSelf ? window.GetComponentInChildren<Text>().text : null;
    }

    /// <summary>
    /// Hides the window without destroying it, so the next message reuses the same object and
    /// messageShown reads null until then.
    /// </summary>
    static void closeMessage()
    {
        ((MessageWindowUI)staticField(typeof(UIManager), "message_window_ui")).gameObject.SetActive(false);
    }

    // A logged-in account whose session the server no longer knows: the save that the action makes
    // is refused, and the screen shows the refusal.
    static void saveIsRefusedAndShown(Action action)
    {
        // The real token is kept so the finally block can give the account its session back.
        ObscuredString token = Account.user_token;
        // Leaving guest mode and setting the token to "expired" makes the action's save go to the
        // account path that refuses it.
        Account.is_guest = false;
        Account.user_token = "expired";
        // The finally runs even when an assertion fails, so later tests always start as the guest
        // with the real token and no message on screen.
        try
        {
            // The action itself may show nothing at once; the refusal comes back over later
            // frames.
            action();
            // Waits for any message first, then checks that it is the session text and not some
            // other refusal.
            GameWorld.runUntil(() => messageShown() != null);
            Assert.Equal("Your session has expired. Please log in again.", messageShown());
        }
        finally { Account.is_guest = true; Account.user_token = token; closeMessage(); }
    }

    /// <summary>
    /// Moves the balance to exactly amount: with 120 tokens and amount 50 it removes 70, and with
    /// 30 tokens and amount 50 it adds 20.
    /// </summary>
    static void setTokens(int amount)
    {
        // Only the difference is changed, so the rest of the account is left as it was.
        if (Account.deul_tokens > amount) Account.removeDeulTokens(Account.deul_tokens - amount);
        else Account.addDeulTokensWithoutModifier(amount - Account.deul_tokens);
    }

    // ---- Shop ----

    static ShopUI openShop(out GameObject template)
    {
        // The shop root stays inactive while its named children and ShopUI are added, so the
        // component wakes at activation only after its fields are set.
        GameObject shop = child(null, "ShopUI");
        shop.SetActive(false);
        // Each button gets an Image and a Button, as the shop finds them by name.
        foreach (string name in new[] { "ContentTabButton", "IAPTabButton", "PurchaseButton", "ShopCloseButton" })
            child(shop, name, typeof(Image), typeof(Button));
        // The augments tab has a Label text under it, unlike the other tabs.
        child(child(shop, "AugmentsTabButton", typeof(Image), typeof(Button)), "Label", typeof(Text));
        // The cost, name, description and balance texts that a row selection and a purchase fill
        // in.
        foreach (string name in new[] { "DeulTokenCostText", "ItemNameText", "ItemDescriptionText", "TokensText" })
            child(shop, name, typeof(Text));
        child(shop, "ItemImage", typeof(Image));
        // Rows are cloned under this panel; row() and the assertions search only here.
        GameObject panel = child(shop, "ShopItemsPanel");
        // The row template sits at the top level, outside the shop, so searching the panel finds
        // clones only; the caller destroys it afterwards.
        template = child(null, "ShopItemUI", typeof(Image), typeof(ShopItemUI));
        ShopUI ui = shop.AddComponent<ShopUI>();
        ui.shop_items_panel_object = panel;
        ui.shop_item_ui_prefab = template;
        set(ui, "account_deul_tokens", GameManager.findGameObjectInChildrenAndSelf(shop, "TokensText").GetComponent<Text>());
        // Activation runs the shop's startup with every field in place.
        shop.SetActive(true);
        // One frame lets the shop fill its panel before the caller reads the rows.
        Engine.Frame();
        return ui;
    }

    /// <summary>
    /// Finds the row for an item by name.
    /// </summary>
    static ShopItemUI row(ShopUI shop, string name)
    {
        // Inactive rows are included; First throws when the item is not listed, which fails the
        // test where it looks the row up.
        return shop.shop_items_panel_object.GetComponentsInChildren<ShopItemUI>(true).First(r => r.content_item.name == name);
    }

    /// <summary>
    /// Covers the listing, the refusal with too few tokens, a purchase that is saved, and a
    /// purchase whose save is refused.
    /// </summary>
    [Fact]
    public void ShopListsWhatCanBeBoughtAndBuysWithTokens()
    {
        // Unlocking an unowned character makes it purchasable, so the shop must list it and the
        // test can buy it.
        var character = CharacterInventory.getUnownedCharacterDefinitions().First();
        CharacterInventory.unlockCharacter(character.name);
        ShopUI shop = openShop(out GameObject template);
        try
        {
            // Every row under the panel, active or not.
            var rows = shop.shop_items_panel_object.GetComponentsInChildren<ShopItemUI>(true);
            var listed = rows.Select(r => (string)r.content_item.name).ToList();
            var expected = CharacterInventory.getUnlockedAndPurchasableCharactersDefinitions().Cast<ContentItem>()
                .Concat(WeaponInventory.getUnlockedAndPurchasableWeaponsDefinitions())
                .Concat(AugmentInventory.getUnlockedAndPurchasableAugmentDefinitions()).Select(c => (string)c.name);
            // xUnit's Subset takes the superset first, so this checks that every purchasable
            // character, weapon and augment has a row.
            Assert.Subset(new HashSet<string>(listed), new HashSet<string>(expected));
            // At least one row is an augment, so the first tab lists augments alongside characters
            // and weapons.
            Assert.Contains(listed, n => AugmentInventory.augment_definitions.ContainsKey(n));

            ShopItemUI item = row(shop, character.name);
            // Selecting a row fills the detail texts that are compared next.
            item.shopItemSelect_Button();
            // Name, description and cost are compared in the same order as the three text names.
            Assert.Equal(new[] { (string)character.translated_name, (string)character.translated_description, character.deul_token_cost.ToString() },
                new[] { "ItemNameText", "ItemDescriptionText", "DeulTokenCostText" }.Select(n => GameManager.findGameObjectInChildrenAndSelf(shop.gameObject, n).GetComponent<Text>().text));

            // Too few tokens: refused, nothing changes.
            setTokens(character.deul_token_cost - 1);
            // With one token short the purchase is refused with a message.
            shop.purchase_Button();
            Assert.Equal("Not enough tokens.", messageShown());
            closeMessage();
            // The balance still reads cost - 1, so the refused purchase took nothing.
            Assert.Equal(character.deul_token_cost - 1, (int)Account.deul_tokens);
            Assert.False(CharacterInventory.owned_characters.ContainsKey(character.name));

            // Enough: bought through the inventory, tokens taken, the row gone, saved.
            setTokens(character.deul_token_cost + 5);
            // With cost + 5 tokens the purchase goes through.
            shop.purchase_Button();
            // A frame lets the shop rebuild its rows after the purchase.
            Engine.Frame();
            // cost + 5 - cost = 5 tokens are left.
            Assert.Equal(5, (int)Account.deul_tokens);
            Assert.True(CharacterInventory.owned_characters.ContainsKey(character.name));
            // The bought character no longer has a row.
            Assert.DoesNotContain(shop.shop_items_panel_object.GetComponentsInChildren<ShopItemUI>(true), r => r.content_item.name == character.name);
            // The saved snapshot has the same 5 tokens and the new character, so the purchase was
            // written.
            Assert.Equal(5, (int)saved().deul_tokens);
            Assert.Contains(saved().owned_characters, c => c.name == character.name);

            // The weapon gets exactly its cost in tokens, so only the refused save can stop this
            // purchase.
            var weapon = WeaponInventory.getUnlockedAndPurchasableWeaponsDefinitions().First();
            setTokens(weapon.deul_token_cost);
            row(shop, weapon.name).shopItemSelect_Button();
            // The refusal is shown after the weapon row has been selected.
            saveIsRefusedAndShown(shop.purchase_Button);
        }
        finally { UnityEngine.Object.Destroy(shop.gameObject); UnityEngine.Object.Destroy(template); Engine.Frame(); }
    }

    /// <summary>
    /// An augment can be bought again, so its row stays after a purchase.
    /// </summary>
    [Fact]
    public void ShopBuysAnAugmentStackAndKeepsItsRow()
    {
        ShopUI shop = openShop(out GameObject template);
        try
        {
            // The augments tab and a frame put the augment rows in the panel.
            shop.augmentTab_Button();
            Engine.Frame();
            var augment = AugmentInventory.getUnlockedAndPurchasableAugmentDefinitions().First();
            // The stack count before the purchase, for comparison.
            int stacks = AugmentInventory.unequipped_owned_augment_stacks.Count;
            row(shop, augment.name).shopItemSelect_Button();
            // Tokens equal to the cost, so a purchase leaves exactly 0.
            setTokens(augment.deul_token_cost);
            shop.purchase_Button();
            Engine.Frame();
            Assert.Equal(0, (int)Account.deul_tokens);
            // One purchase adds one unequipped stack.
            Assert.Equal(stacks + 1, AugmentInventory.unequipped_owned_augment_stacks.Count);
            // row() would throw if the augment's row had gone.
            Assert.NotNull(row(shop, augment.name));
            // The saved snapshot has the same count.
            Assert.Equal(stacks + 1, saved().unequipped_owned_augment_stacks.Count);
        }
        finally { UnityEngine.Object.Destroy(shop.gameObject); UnityEngine.Object.Destroy(template); Engine.Frame(); }
    }

    // ---- Loot crates ----

    static ICollection<ObscuredString> unlockedOf(ContentItem.InventoryEnumType type)
    {
        switch (type)
        {
            case ContentItem.InventoryEnumType.Breakable: return BreakableInventory.owned_breakables.Keys;
            case ContentItem.InventoryEnumType.BulletTrail: return BulletTrailInventory.unlocked_bullet_trails.Keys;
            case ContentItem.InventoryEnumType.Character: return CharacterInventory.unlocked_characters.Keys;
            case ContentItem.InventoryEnumType.FashionItem: return FashionItemInventory.unlocked_fashion_items.Keys;
            case ContentItem.InventoryEnumType.Gift: return GiftInventory.owned_gifts.Keys;
            case ContentItem.InventoryEnumType.Scene: return SceneInventory.unlocked_scenes.Keys;
            default: return WeaponInventory.unlocked_weapons.Keys;
        }
    }

    // Breaks the three chains and waits for the reveal panel.
    static LootCrateContentUI breakOpen(GameObject screen)
    {
        LootCrateUI ui = screen.GetComponent<LootCrateUI>();
        for (int i = 0; i < 3; i++) ui.breakChain_Button();
        // The reveal panel starts hidden, so the search includes inactive children.
        LootCrateContentUI content = screen.GetComponentInChildren<LootCrateContentUI>(true);
        // Waits for the reveal, with a limit of 300.
        GameWorld.runUntil(() => content.gameObject.activeSelf, 300);
        return content;
    }

    /// <summary>
    /// Reads the Text on the named object anywhere under root; used for the screens' label checks.
    /// </summary>
    static string text(GameObject root, string name)
    {
        return GameManager.findGameObjectInChildrenAndSelf(root, name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Opens three crates in turn: a full one, one with two items left in the pool, and one with
    /// nothing left; then a press with no crates is refused.
    /// </summary>
    [Fact]
    public void LootCratesOpenFromTheMainMenuUnlockAndSave()
    {
        // Starting from 0 and earning three crates gives the count of 3 that the crate screen
        // shows.
        Account.loot_crates = 0;
        ExperienceManager.earnUnlockCrate();
        ExperienceManager.earnUnlockCrate();
        ExperienceManager.earnUnlockCrate();
        GameObject screen = null, template = null;
        // mainMenu builds the menu and calls back to add the crate screen under its root; template
        // receives the item prefab the finally block destroys.
        GameObject menu = mainMenu(root => screen = lootCrateScreen(root, out template));
        try
        {
            // The menu's handler hides MainMenuCanvas and shows the crate screen.
            call(menu.GetComponent<NewMainMenuUI>(), "lootCrate_Button");
            Assert.True(screen.activeSelf);
            Assert.False(GameManager.findGameObjectInChildrenAndSelf(menu, "MainMenuCanvas").activeSelf);
            Assert.Equal("Crates: 3", screen.GetComponent<LootCrateUI>().loot_crate_count_text.text);

            // One crate used; its items come from what was locked, are unlocked, saved and shown one by one.
            LootCrateContentUI content = breakOpen(screen);
            // The items the opened crate revealed.
            var items = content.loot_crate.content_item_uis;
            // One crate used: 3 - 1 = 2.
            Assert.Equal(2, (int)Account.loot_crates);
            Assert.Equal(4, items.Count);
            // Each revealed item is now in its type's received set, so it was unlocked on opening.
            Assert.All(items, item => Assert.Contains((ObscuredString)(string)item.name, unlockedOf(item.type)));
            // The saved snapshot also reads 2 crates.
            Assert.Equal(2, (int)saved().loot_crates);
            // Items are shown one at a time: each name is checked before continue moves to the
            // next.
            foreach (var item in items)
            {
                Assert.Equal((string)item.name, text(content.gameObject, "ItemNameText"));
                content.continue_Button();
            }
            // After the fourth continue the reveal panel hides.
            Assert.False(content.gameObject.activeSelf);
            Engine.Frame();
            // After a frame there is one box opener for the next crate.
            Assert.Single(screen.GetComponentsInChildren<LootBoxOpener>());   // the next box, a crate being left

            // Two items left to unlock: the crate holds each of them once.
            var pool = (List<ContentItem>)staticField(typeof(ContentUnlocker), "box_unlock_content_items");
            // Trimming it to its first two entries leaves only two items that can be drawn.
            pool.RemoveRange(2, pool.Count - 2);
            // Sorted names, because the crate may reveal them in any order.
            var left = pool.Select(i => (string)i.translated_name).OrderBy(n => n).ToList();
            content = breakOpen(screen);
            // The crate holds those two and nothing else, so it reveals fewer than four items when
            // fewer are left.
            Assert.Equal(left, content.loot_crate.content_item_uis.Select(i => (string)i.name).OrderBy(n => n));
            // One continue per item clears the reveal.
            foreach (var item in left) content.continue_Button();
            Engine.Frame();

            // Nothing left to unlock: the crate is still used, shows nothing, and the screen closes with no crates left.
            content = breakOpen(screen);
            Assert.Empty(content.loot_crate.content_item_uis);
            // The count has reached 0 after three openings.
            Assert.Equal(0, (int)Account.loot_crates);
            // A single continue closes the screen and shows the menu canvas again.
            content.continue_Button();
            Assert.False(screen.activeSelf);
            Assert.True(GameManager.findGameObjectInChildrenAndSelf(menu, "MainMenuCanvas").activeSelf);
            // The menu's new-items counter reads "0".
            Assert.Equal("0", text(menu, "LootCrateNewItemsAmountNumber"));

            // No crates: refused with a message.
            call(menu.GetComponent<NewMainMenuUI>(), "lootCrate_Button");
            Assert.False(screen.activeSelf);
            Assert.Equal("You have no crates to open.", messageShown());
            closeMessage();
        }
        finally
        {
            // Rebuilds the pool this test trimmed, so later tests draw from a full one.
            ContentUnlocker.buildContentUnlocker();
            UnityEngine.Object.Destroy(menu); UnityEngine.Object.Destroy(template); Engine.Frame();
        }
    }

    /// <summary>
    /// A level-up pays its rewards, shows the notice, and a tap on the notice opens the crate
    /// screen with the box.
    /// </summary>
    [Fact]
    public void LevelUpCrateUnlocksShowsTheNoticeAndATapShowsTheBox()
    {
        // The notice the start's scene holds; the menu's crate screen is closed.
        LevelUpNotificationUI notice = UnityEngine.Object.FindObjectOfType<LevelUpNotificationUI>();
        GameObject canvas = notice.canvas_object;
        GameObject screen = null, template = null;
        GameObject menu = mainMenu(root => screen = lootCrateScreen(root, out template));
        try
        {
            int tokens = Account.deul_tokens, stacks = AugmentInventory.unequipped_owned_augment_stacks.Count;
            // Earning one more point than the level still needs gives exactly one level-up: with
            // 1000 to level and 400 toward it, 601 is earned.
            ExperienceManager.experienceEarned(new Experience.Earning(ExperienceManager.total_experience_to_level - ExperienceManager.current_experience_toward_leveling + 1, DateTime.UtcNow));
            // The level's reward is 10000 tokens.
            Assert.Equal(tokens + 10000, (int)Account.deul_tokens);   // the level's token reward
            // The augment pack adds three or four stacks.
            Assert.InRange(AugmentInventory.unequipped_owned_augment_stacks.Count, stacks + 3, stacks + 4);   // one augment pack
            // The saved snapshot already has the reward.
            Assert.Equal(tokens + 10000, (int)saved().deul_tokens);
            Assert.True(canvas.activeSelf);
            // The notice's first Text reads "Congratulations!".
            Assert.Equal("Congratulations!", canvas.GetComponentsInChildren<Text>()[0].text);

            // The tap closes the notice and opens the crate screen, which shows the box.
            notice.screen_button.onClick.Invoke();
            Assert.False(canvas.activeSelf);
            Assert.True(screen.activeSelf);
            // The crate screen is open and its box opener is active.
            Assert.True(screen.GetComponentInChildren<LootBoxOpener>().gameObject.activeSelf);
        }
        finally { UnityEngine.Object.Destroy(menu); UnityEngine.Object.Destroy(template); Engine.Frame(); }
    }

    /// <summary>
    /// A crate must not draw the scene that a level's random reward already unlocked.
    /// </summary>
    [Fact]
    public void ALevelsRandomRewardDoesNotComeOutOfACrateAgain()
    {
        // Progress is kept so the finally block can put the level back.
        int level = ExperienceManager.player_level, toward = ExperienceManager.current_experience_toward_leveling;
        int total = ExperienceManager.total_account_experience, points = ExperienceManager.current_loot_crate_points;
        LevelUpNotificationUI notice = UnityEngine.Object.FindObjectOfType<LevelUpNotificationUI>();
        GameObject screen = null, template = null;
        GameObject menu = mainMenu(root => screen = lootCrateScreen(root, out template));
        try
        {
            // A new player at level 1; level 2 rewards a random scene. The pool holds one locked scene and three other items.
            ExperienceManager.initialize(1, 0, 0, 0, 0);
            // Rebuilds the pool for that new player before it is trimmed.
            ContentUnlocker.buildContentUnlocker();
            Account.loot_crates = 0;
            var pool = (List<ContentItem>)staticField(typeof(ContentUnlocker), "box_unlock_content_items");
            // One locked scene and three items of other types.
            ContentItem scene = pool.First(i => i.inventory_enum_type == ContentItem.InventoryEnumType.Scene);
            var others = pool.Where(i => i.inventory_enum_type != ContentItem.InventoryEnumType.Scene).Take(3).ToList();
            // The pool is trimmed to those four, so a crate can draw nothing else.
            pool.RemoveAll(i => i != scene && !others.Contains(i));

            // Toward is 0, so total_experience_to_level + 1 lifts the level from 1 to 2.
            ExperienceManager.experienceEarned(new Experience.Earning(ExperienceManager.total_experience_to_level + 1, DateTime.UtcNow));
            // Level 2's random reward unlocked the pool's scene.
            Assert.Contains(scene.name, SceneInventory.unlocked_scenes.Keys);

            // The level's crate, opened from the notice, draws only the other three.
            notice.screen_button.onClick.Invoke();
            // The crate from that level opens through the notice, as a player would open it.
            LootCrateContentUI content = breakOpen(screen);
            // The crate reveals exactly the three others, so the scene already unlocked was not
            // drawn again.
            Assert.Equal(others.Select(i => (string)i.translated_name).OrderBy(n => n), content.loot_crate.content_item_uis.Select(i => (string)i.name).OrderBy(n => n));
        }
        finally
        {
            // Restores level, progress and total; the pool is rebuilt for that state.
            ExperienceManager.initialize(level, toward, total, 0, points);
            ContentUnlocker.buildContentUnlocker();
            UnityEngine.Object.Destroy(menu); UnityEngine.Object.Destroy(template); Engine.Frame();
        }
    }

    // ---- Experience and levels ----

    [Fact]
    public void ExperienceRaisesLevelsWithACrateAndASkillPointShownOnTheBar()
    {
        // Any reward display still pending is dropped, then the bar is shown and fetched from
        // UIManager's private static.
        UIManager.cancelExperienceBarRewardDisplay();
        UIManager.displayExperienceBar();
        ExperienceUI bar = (ExperienceUI)staticField(typeof(UIManager), "experience_ui");
        try
        {
            Engine.Frame();
            // Level, crates and skill points before earning, for comparison.
            int level = ExperienceManager.player_level, crates = Account.loot_crates, points = SkillInventory.calculateTotalSkillPointsAvailable();
            int needed = ExperienceManager.total_experience_to_level - ExperienceManager.current_experience_toward_leveling;
            // Earning needed + 7 gives one level and carries 7 over: with 300 needed, 307 is
            // earned.
            ExperienceManager.experienceEarned(new Experience.Earning(needed + 7, DateTime.UtcNow));
            Assert.Equal(level + 1, (int)ExperienceManager.player_level);
            Assert.Equal(7, (int)ExperienceManager.current_experience_toward_leveling);
            // One level-up gives one crate and one skill point.
            Assert.Equal(crates + 1, (int)Account.loot_crates);
            Assert.Equal(points + 1, (int)SkillInventory.calculateTotalSkillPointsAvailable());
            Assert.Equal("Level Up!", text(bar.gameObject, "LevelUpText"));
            // The bar shows the level-up and the point earned.
            Assert.Equal(",  +1 SP", text(bar.gameObject, "SPEarnedText"));

            // Waits, with a limit of 600, until the level-up text is switched off, then two more
            // frames for the bar to refresh.
            GameWorld.runUntil(() => !GameManager.findGameObjectInChildrenAndSelf(bar.gameObject, "LevelUpText").GetComponent<Text>().enabled, 600);
            Engine.RunFrames(2);
            Assert.Equal((level + 1).ToString(), text(bar.gameObject, "CurrentLevelText"));
            Slider slider = GameManager.findGameObjectInChildrenAndSelf(bar.gameObject, "ExperienceBar").GetComponent<Slider>();
            // The slider holds the 7 carried over, and its maximum is the new level's requirement.
            Assert.Equal(7f, slider.value);
            Assert.Equal((float)(int)ExperienceManager.total_experience_to_level, slider.maxValue);
        }
        finally { UIManager.hideExperienceBar(); }
    }

    // ---- Customize and skills ----

    static GameObject customizeScreen(GameObject root)
    {
        GameObject screen = child(root, "CustomizeUI");
        screen.SetActive(false);
        for (int i = 1; i <= 8; i++) child(screen, "DescriptionTextField" + i, typeof(Text));
        foreach (string name in new[] { "BulletTrailButton", "CharacterButton", "FashionItemButton", "SkillsButton", "WeaponButton", "CloseButton", "ResetButton", "SaveAndCloseButton" })
            child(screen, name, typeof(Image), typeof(Button));
        child(screen, "ButtonsLayout");
        foreach (string kind in new[] { "BulletTrail", "Character", "FashionItem", "Weapon" })
            child(child(screen, kind + "IconSelectPanel"), kind + "SelectionDisplay");
        GameObject skills = child(screen, "SkillsPanel");
        // The skills panel starts hidden and opens from the SkillsButton.
        skills.SetActive(false);
        skills.AddComponent<NewSkillsUI>();
        CustomizeUI ui = screen.AddComponent<CustomizeUI>();
        // The preview area and the holder the chosen character is shown in.
        ui.customize_ui_prefab_displayer_object = child(screen, "PrefabDisplayer");
        ui.character_holder = child(ui.customize_ui_prefab_displayer_object, "CharacterHolder");
        return screen;
    }

    [Fact]
    public void SkillsSpendTakeBackResetAndSaveOnClose()
    {
        while (SkillInventory.calculateTotalSkillPointsAvailable() < 2) ExperienceManager.levelUp();
        int available = SkillInventory.calculateTotalSkillPointsAvailable();
        GameObject screen = null;
        GameObject menu = mainMenu(root => screen = customizeScreen(root));
        try
        {
            call(menu.GetComponent<NewMainMenuUI>(), "customize_Button");
            // press activates the named button; the frame lets the skills panel build its rows.
            press(screen, "SkillsButton");
            Engine.Frame();
            NewSkillsUI skills = screen.GetComponentInChildren<NewSkillsUI>();
            NewSkillUI[] rows = skills.GetComponentsInChildren<NewSkillUI>();
            // One row per skill definition in key order, leaving out the three hidden names.
            Assert.Equal(SkillInventory.skill_definitions.Keys.Select(k => (string)k).Where(n => n != "Projectile Knockback Force" && n != "Special Charge Rate" && n != "Adrenaline"),   // Luck, listed after the hidden ones, too
                rows.Select(r => (string)r.skill_placeholder.name));
            // Field 2 shows the free points.
            Assert.Equal(available.ToString(), text(screen, "DescriptionTextField2"));

            NewSkillUI row = rows[0];
            string name = row.skill_placeholder.name;
            // Points the account already owns in the first skill; the screen may not go below
            // them.
            int owned = SkillInventory.owned_skills[name].current_points;
            // With 3 owned and 5 free: plus, plus, minus leaves 4 in the skill and 4 free.
            press(row.gameObject, "PlusButtonImage");
            press(row.gameObject, "PlusButtonImage");
            press(row.gameObject, "MinusButtonImage");
            Assert.Equal(available - 1, (int)skills.available_points);
            Assert.Equal(owned + 1, (int)row.skill_placeholder.current_skill);
            // Minus twice more: the first brings it back to 3, the second is refused, and 5 points
            // are free again.
            press(row.gameObject, "MinusButtonImage");
            press(row.gameObject, "MinusButtonImage");   // refused below the points already owned
            Assert.Equal(owned, (int)row.skill_placeholder.current_skill);
            Assert.Equal(available, (int)skills.available_points);

            // Spending every point, then no more.
            for (int i = 0; i < available + 1; i++) press(rows[i % rows.Length].gameObject, "PlusButtonImage");
            Assert.Equal(0, (int)skills.available_points);
            // Reset returns every point and puts each row back to what is owned; the frame
            // rebuilds the rows.
            press(screen, "ResetButton");
            Engine.Frame();
            Assert.Equal(available, (int)skills.available_points);
            Assert.Equal(owned, (int)skills.GetComponentsInChildren<NewSkillUI>()[0].skill_placeholder.current_skill);

            // One point is spent after the reset, and closing the panel commits it.
            press(skills.GetComponentsInChildren<NewSkillUI>()[0].gameObject, "PlusButtonImage");
            Engine.Frame();
            skills.closeUI();
            // The point is now owned and saved, and the account has one fewer free.
            Assert.Equal(owned + 1, (int)SkillInventory.owned_skills[name].current_points);
            Assert.Equal(owned + 1, (int)saved().owned_skills.First(k => k.name == name).current_points);
            Assert.Equal(available - 1, (int)SkillInventory.calculateTotalSkillPointsAvailable());

            // A second spend with an expired session is refused when the panel closes.
            press(screen, "SkillsButton");
            Engine.Frame();
            saveIsRefusedAndShown(() => { press(skills.GetComponentsInChildren<NewSkillUI>()[0].gameObject, "PlusButtonImage"); Engine.Frame(); skills.closeUI(); });
        }
        finally { UnityEngine.Object.Destroy(menu); Engine.Frame(); }
    }

    // ---- Achievements ----

    [Fact]
    public void EarningAchievementsRewardsOnceShowsTheirNoticesInTurnAndSaves()
    {
        // The achievement notice is built inactive with its texts, icon and animated panel, then
        // activated so it wakes complete.
        GameObject notice = child(null, "AchievementUnlockUI");
        notice.SetActive(false);
        child(notice, "Name", typeof(Text));
        child(notice, "Description", typeof(Text));
        child(notice, "Icon", typeof(Image));
        child(notice, "Panel", typeof(Animator));
        notice.AddComponent<AchievementUnlockUI>();
        notice.SetActive(true);
        // The game mode is kept for the finally block.
        GameMode.GameModeType mode = GameManager.current_game_mode_type;
        try
        {
            GameManager.current_game_mode_type = GameMode.GameModeType.Survival;   // as a running Survival game sets it
            // Chooses an unowned Survival achievement with a token reward, so the payout is
            // visible in the balance.
            var achievement = AchievementInventory.getUnownedAchievements().First(a => a.game_mode_types.Contains(GameMode.GameModeType.Survival) && a.deul_token_reward > 0);
            int tokens = Account.deul_tokens;
            AchievementInventory.acquireAchievement(achievement.code_name);
            // Acquiring it a second time pays nothing more.
            AchievementInventory.acquireAchievement(achievement.code_name);
            Assert.Equal(tokens + achievement.deul_token_reward, (int)Account.deul_tokens);
            Assert.True(AchievementInventory.owned_achievements.ContainsKey(achievement.code_name));
            Assert.Equal(tokens + achievement.deul_token_reward, (int)saved().deul_tokens);
            Assert.Contains(saved().owned_achievements, a => a.name == achievement.code_name);
            // A frame lets the notice show the achievement.
            Engine.Frame();
            Assert.Equal((string)achievement.name, text(notice, "Name"));
            Assert.Equal((string)achievement.description, text(notice, "Description"));

            // One earned while the notice shows comes next, once that notice has gone.
            var next = AchievementInventory.getUnownedAchievements().First(a => a.game_mode_types.Contains(GameMode.GameModeType.Survival));
            AchievementInventory.acquireAchievement(next.code_name);
            // The second notice comes only once the first has gone; waits up to 600 for the name
            // to change.
            GameWorld.runUntil(() => text(notice, "Name") == (string)next.name, 600);
        }
        finally { GameManager.current_game_mode_type = mode; UnityEngine.Object.Destroy(notice); Engine.Frame(); }
    }

    [Fact]
    public void AchievementsScreenListsEveryAchievementEarnedOrNotAndShowsTheChosenOne()
    {
        // The achievements screen is built inactive, with a top-level tile template and colours
        // for earned and unearned tiles.
        GameObject screen = child(null, "AchievementsUI");
        screen.SetActive(false);
        GameObject template = child(null, "AchievementUI", typeof(Image), typeof(AchievementUI));
        AchievementsUI ui = screen.AddComponent<AchievementsUI>();
        ui.achievements_panel_object = child(screen, "AchievementsPanel");
        ui.achievement_ui_prefab = template;
        ui.achievement_name_text = child(screen, "AchievementNameText", typeof(Text)).GetComponent<Text>();
        ui.achievement_description_text = child(screen, "AchievementDescriptionText", typeof(Text)).GetComponent<Text>();
        ui.unlocked_color = Color.green;
        ui.locked_color = Color.gray;
        screen.SetActive(true);
        try
        {
            // Two frames let the screen build its tiles.
            Engine.RunFrames(2);
            AchievementUI[] tiles = ui.achievements_panel_object.GetComponentsInChildren<AchievementUI>();
            // One tile per definition, in definition order.
            Assert.Equal(AchievementInventory.achievement_definitions.Values, tiles.Select(t => t.achievement));
            // Earned tiles are tinted green and unearned ones gray.
            Assert.Equal(tiles.Select(t => AchievementInventory.owned_achievements.ContainsKey(t.achievement.code_name) ? Color.green : Color.gray), tiles.Select(t => t.GetComponent<Image>().color));
            tiles[1].achievementSelect_Button();
            // Selecting the second tile records it and shows its description.
            Assert.Same(tiles[1].gameObject, ui.selected_achievement);
            Assert.Equal((string)tiles[1].achievement.description, ui.achievement_description_text.text);
        }
        finally { UnityEngine.Object.Destroy(screen); UnityEngine.Object.Destroy(template); Engine.Frame(); }
    }

    // ---- Demo items ----

    [Fact]
    public void DemoPackIsLentAfterARewardedAdAndExpiresAfterTwoHours()
    {
        GameObject screen = null;
        // The demo screen is added under the menu's root, with its texts and buttons set by field
        // name.
        GameObject menu = mainMenu(root =>
        {
            screen = child(root, "DemoItemsUI");
            screen.SetActive(false);
            DemoItemsUI ui = screen.AddComponent<DemoItemsUI>();
            set(ui, "demo_items_text", child(screen, "DemoItemsText", typeof(Text)).GetComponent<Text>());
            set(ui, "demo_time_remaining_text", child(screen, "TimeRemainingText", typeof(Text)).GetComponent<Text>());
            set(ui, "watch_ad_button", child(screen, "WatchAdButton", typeof(Button)).GetComponent<Button>());
            set(ui, "close_button", child(screen, "CloseButton", typeof(Button)).GetComponent<Button>());
        });
        try
        {
            // With no current pack, the menu's button draws a new one.
            DemoItemInventory.current_demo_pack = null;
            call(menu.GetComponent<NewMainMenuUI>(), "demoItems_Button");
            var pack = DemoItemInventory.current_demo_pack;
            string character = pack.character_names[0];
            // Each lent character is listed on its own line.
            Assert.Contains(character + "\n", text(screen, "DemoItemsText"));

            press(screen, "WatchAdButton");
            // The ad runs over frames; waits up to 100 until the pack records it as watched.
            GameWorld.runUntil(() => pack.ad_has_been_watched, 100);
            Assert.Equal("Enjoy these items for the next 2 hours!", messageShown());
            closeMessage();
            // The watch button is turned off once the ad has been watched.
            Assert.False(GameManager.findGameObjectInChildrenAndSelf(screen, "WatchAdButton").GetComponent<Button>().interactable);
            string weapon = pack.weapon_names[0];
            Assert.True(DemoItemInventory.demo_weapons.ContainsKey(weapon));   // no weapon but the default is owned here
            // The lent weapon is now usable and can be equipped.
            Assert.Contains((ObscuredString)weapon, WeaponInventory.usable_weapon_names);
            {
                WeaponInventory.setCurrentWeapon(weapon);
                Assert.Equal(weapon, (string)WeaponInventory.current_owned_weapon.name);

                // Two hours on, as the scene-load check sees it: the loan is gone and the default weapon is back.
                foreach (var item in DemoItemInventory.demo_weapons.Values) item.demo_end_datetime = item.demo_end_datetime.AddMinutes(-120);
                DemoItemInventory.checkDemoItemExpirations();
                Assert.Empty(DemoItemInventory.demo_weapons);
                Assert.DoesNotContain((ObscuredString)weapon, WeaponInventory.usable_weapon_names);
                // The equipped weapon falls back to the default.
                Assert.Equal("Sandy Eagle", (string)WeaponInventory.current_owned_weapon.name);
            }
        }
        finally
        {
            // Clears the lent items of every type and puts the default weapon and character back.
            foreach (var kind in new[] { ContentItem.InventoryEnumType.BulletTrail, ContentItem.InventoryEnumType.Character, ContentItem.InventoryEnumType.FashionItem, ContentItem.InventoryEnumType.Scene, ContentItem.InventoryEnumType.Weapon })
                DemoItemInventory.getDemoContentItemsByType(kind).Clear();
            WeaponInventory.setCurrentWeapon("Sandy Eagle");
            CharacterInventory.setCurrentCharacter("Pooli");
            UnityEngine.Object.Destroy(menu); Engine.Frame();
        }
    }

    // ---- Augments in a game mode ----

    [Fact]
    public void EquippedAugmentsAreCreatedInSurvivalActAndCountDownByRoundsAndRuns()
    {
        // Current stacks are copied so the finally block can restore them.
        var unequipped = AugmentInventory.unequipped_owned_augment_stacks.ToArray();
        var equipped = AugmentInventory.equipped_owned_augment_stacks.ToArray();
        // Razor lasts three rounds, Homing has one round left, and fast motion lasts one run.
        var razor = new AugmentInventory.OwnedAugmentStack("Razor Projectiles");      // 3 rounds
        var homing = new AugmentInventory.OwnedAugmentStack("Homing Projectiles") { expiration_amount_remaining = 1 };   // its last round
        var fast = new AugmentInventory.OwnedAugmentStack("Always Fast Motion");      // 1 run
        // Errors logged before the test, so only new ones are checked at the end.
        int errors_before = Engine.errors.Count;
        SurvivalTests.prepare();
        // All three equipped, none unequipped.
        AugmentInventory.setOwnedAugmentStacks(new AugmentInventory.OwnedAugmentStack[0], new[] { razor, homing, fast });   // as the selector saves them
        try
        {
            // The run creates the equipped stacks' objects and switches them on: fast motion doubles the speed.
            NewSurvivalGameMode survival = SurvivalTests.startRun();
            GameObject razor_object = AugmentInventory.equipped_augment_object_references["Razor Projectiles"];
            GameObject homing_object = AugmentInventory.equipped_augment_object_references["Homing Projectiles"];
            Assert.True(razor_object.GetComponent<AugmentObject>().is_active);
            // Fast motion doubles the time scale.
            Assert.Equal(2f, Time.timeScale);

            // A round ends: round stacks count down, the one at its last round is gone.
            SurvivalTests.shootEnemy(survival);
            SurvivalTests.tapToContinue();
            SurvivalTests.untilNextDuel(survival, 2);
            // Razor counts from 3 to 2.
            Assert.Equal(2f, (float)razor.expiration_amount_remaining);
            // Homing's object is destroyed; the Unity equality check reports it as null.
            Assert.True(homing_object == null);
            // Homing's stack is dropped and the other two keep their order.
            Assert.Equal(new[] { razor, fast }, AugmentInventory.equipped_owned_augment_stacks);
            Assert.Equal(2f, Time.timeScale);

            // The run ends: the one-run stack is used up, the objects go, the speed is back, all saved.
            SurvivalTests.endRun();
            Assert.Equal(new[] { razor }, AugmentInventory.equipped_owned_augment_stacks);
            // Razor lost one more round when the run ended.
            Assert.Equal(1f, (float)razor.expiration_amount_remaining);
            Assert.True(razor_object == null);
            Assert.Equal(1f, Time.timeScale);
            // The save holds only Razor.
            Assert.Equal(new[] { "Razor Projectiles" }, saved().equipped_owned_augment_stacks.Select(a => (string)a.name));
        }
        finally
        {
            // Ends a run still going after a failed assertion, before the stacks are restored.
            if (GameManager.new_game_mode != null) SurvivalTests.endRun();
            AugmentInventory.setOwnedAugmentStacks(unequipped, equipped);
            AugmentInventory.equipped_augment_object_references.Clear();
            Time.timeScale = 1f;
            // Writes the restored stacks, with the result ignored.
            PlayerDatabase.saveAllAccountData((e, a) => { });
            Engine.Frame();
        }
        // Checked after the finally block, so only a test that reached its end reports new errors.
        Assert.Empty(Engine.errors.Skip(errors_before));
    }

    // The augments screen under the main menu's UI manager: one slot, the owned list, the close button.
    static AugmentSelectorUI augmentsScreen(out GameObject root)
    {
        // The error prefab comes from Resources; the other prefabs are plain children of the root.
        root = child(null, "MainMenuUIManager");
        root.SetActive(false);
        NonStaticUIManager ui_manager = root.AddComponent<NonStaticUIManager>();
        ui_manager.error_message_ui_prefab = Resources.Load<GameObject>("ErrorMessageUI");
        ui_manager.are_you_sure_ui_prefab = child(root, "AreYouSureUI");
        ui_manager.raycast_blocker_ui_prefab = child(root, "RaycastBlocker");
        ui_manager.loot_crate_notification_ui_object = child(root, "LootCrateNotification", typeof(Image));
        child(ui_manager.loot_crate_notification_ui_object, "Text", typeof(Text));
        GameObject screen = child(root, "AugmentsUI");
        screen.SetActive(false);
        child(child(screen, "CloseButton", typeof(Button)), "CloseButtonText", typeof(Text));
        GameObject slots = child(screen, "AugmentSlotPanel");
        // One slot, so every equip contends for the same place.
        child(slots, "Slot", typeof(AugmentSelectionSlot));
        AugmentSelectorUI ui = screen.AddComponent<AugmentSelectorUI>();
        ui.augment_slot_panel = slots;
        ui.augment_selection_panel = child(screen, "AugmentSelectionPanel");
        child(screen, "AugmentsInDragCanvas");
        child(screen, "TargetScrollbarAugments", typeof(Scrollbar));
        // Activation wakes the manager and the screen with their fields set.
        root.SetActive(true);
        return ui;
    }

    [Fact]
    public void AugmentsScreenEquipsIntoASlotRefusesDuplicatesAndConflictsAndSavesOnClose()
    {
        var unequipped = AugmentInventory.unequipped_owned_augment_stacks.ToArray();
        var equipped = AugmentInventory.equipped_owned_augment_stacks.ToArray();
        // Two Razor stacks are owned, so equipping a second copy can be tried.
        var owned = new[] { "Homing Projectiles", "Controllable Projectile", "Razor Projectiles", "Razor Projectiles" }.Select(n => new AugmentInventory.OwnedAugmentStack(n)).ToArray();
        AugmentInventory.setOwnedAugmentStacks(owned, new AugmentInventory.OwnedAugmentStack[0]);
        AugmentSelectorUI ui = augmentsScreen(out GameObject root);
        NonStaticUIManager ui_manager = root.GetComponent<NonStaticUIManager>();
        try
        {
            // Opening it through the manager, as the menu's button does; two frames build the
            // tiles.
            ui_manager.enableUIElement(ui.gameObject);   // the menu's augments object opens it
            Engine.RunFrames(2);
            AugmentSelectionSlot slot = ui.GetComponentInChildren<AugmentSelectionSlot>();
            AugmentSelectionUI[] tiles = ui.augment_selection_panel.GetComponentsInChildren<AugmentSelectionUI>();
            // One tile per owned stack, in owned order.
            Assert.Equal(owned, tiles.Select(t => t.augment_stack));
            // put selects the slot, then the tile, and returns the tile that ends up in the slot,
            // or null when the slot is empty.
            Func<AugmentSelectionUI, AugmentSelectionUI> put = tile => { slot.slotSelect_Button(); tile.objectSelect_Button(); return slot.slotted_object?.GetComponent<AugmentSelectionUI>(); };

            // A tile tapped twice goes to the free slot.
            tiles[0].objectSelect_Button();
            tiles[0].objectSelect_Button();
            Assert.Same(tiles[0].gameObject, slot.slotted_object);

            // A tile dragged up onto the filled slot takes its place; the other goes back to the list.
            var drag = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            Input.mousePosition = new Vector3(100, 100, 0);
            tiles[2].OnBeginDrag(drag);
            Input.mousePosition = new Vector3(100, 300, 0);
            tiles[2].OnDrag(drag);
            slot.OnPointerEnter();
            tiles[2].OnEndDrag(drag);
            Assert.Same(tiles[2].gameObject, slot.slotted_object);
            // The tile that was replaced goes back to the list.
            Assert.Same(ui.augment_selection_panel.transform, tiles[0].transform.parent);
            // Homing goes back in, ready for the conflict check.
            put(tiles[0]);

            // A conflicting type is refused with a message; another augment takes the slot's place.
            Assert.Same(tiles[0], put(tiles[1]));
            Assert.Equal("Sorry \"Controllable Projectile\" cannot be equipped with \"Homing Projectiles\" already equipped.", ui_manager.error_message_ui.GetComponentInChildren<ErrorMessageUI>().error_message_text.text);
            // Razor takes Homing's place, and Homing returns to the list.
            Assert.Same(tiles[2], put(tiles[2]));
            Assert.Same(ui.augment_selection_panel.transform, tiles[0].transform.parent);
            // The second Razor is refused and the first stays.
            Assert.Same(tiles[2], put(tiles[3]));   // a second one of the same augment is refused

            // The selected slot tapped again hands its tile back; then Homing goes in and closing saves.
            slot.slotSelect_Button();
            slot.slotSelect_Button();
            Assert.Null(slot.slotted_object);
            put(tiles[0]);
            // Closing saves: Homing is equipped, the other three stay unequipped.
            ui.close_Button();
            Engine.Frame();
            Assert.False(ui.gameObject.activeSelf);
            Assert.Equal(new[] { owned[0] }, AugmentInventory.equipped_owned_augment_stacks);
            Assert.Equal(3, AugmentInventory.unequipped_owned_augment_stacks.Count);
            Assert.Equal(new[] { "Homing Projectiles" }, saved().equipped_owned_augment_stacks.Select(a => (string)a.name));

            // A stack of two dragged onto the slot stays in the list and one copy goes in.
            ui_manager.enableUIElement(ui.gameObject);
            Engine.RunFrames(2);
            AugmentSelectionUI razor = ui.augment_selection_panel.GetComponentsInChildren<AugmentSelectionUI>().First(t => t.augment_stack.name == "Razor Projectiles");
            // A stack of two, dragged onto the slot, keeps one copy in the list and puts one in
            // the slot.
            razor.augment_stack.stack_amount = 2;
            Input.mousePosition = new Vector3(100, 100, 0);
            razor.OnBeginDrag(drag);
            Input.mousePosition = new Vector3(100, 300, 0);
            razor.OnDrag(drag);
            slot.OnPointerEnter();
            razor.OnEndDrag(drag);
            Assert.Same(ui.augment_selection_panel.transform, razor.transform.parent);
            Assert.Equal(1, (int)razor.augment_stack.stack_amount);
            Assert.Equal("Razor Projectiles", (string)slot.slotted_object.GetComponent<AugmentSelectionUI>().augment_stack.name);
        }
        finally
        {
            // Restores and saves the stacks, then destroys the screen and the error message it
            // made.
            AugmentInventory.setOwnedAugmentStacks(unequipped, equipped);
            PlayerDatabase.saveAllAccountData((e, a) => { });
            UnityEngine.Object.Destroy(root); UnityEngine.Object.Destroy(ui_manager.error_message_ui); Engine.Frame();
        }
    }

    [Fact]
    public void CustomizeListsOwnedCharactersPreviewsTheChoiceAndSavesIt()
    {
        // Any character other than the default, acquired so it is usable.
        var other = CharacterInventory.character_definitions.Values.First(c => c.name != "Pooli");
        CharacterInventory.acquireCharacter(other.name);
        GameObject screen = null;
        GameObject menu = mainMenu(root => screen = customizeScreen(root));
        try
        {
            call(menu.GetComponent<NewMainMenuUI>(), "customize_Button");
            press(screen, "CharacterButton");
            IconSelectionObjectUI[] icons = GameManager.findGameObjectInChildrenAndSelf(screen, "CharacterSelectionDisplay").GetComponentsInChildren<IconSelectionObjectUI>();
            // One icon per usable character, in the same order.
            Assert.Equal(CharacterInventory.usable_character_names.Select(n => (string)n), icons.Select(i => (string)i.content_item.name));

            // Tapping an icon shows the name in field 2, the description in field 4, and a
            // preview.
            icons.First(i => i.content_item.name == other.name).GetComponent<Button>().onClick.Invoke();
            Assert.Equal((string)other.name, text(screen, "DescriptionTextField2"));
            Assert.Equal((string)other.description, text(screen, "DescriptionTextField4"));
            // The preview object, held in a private field, is named after the character, possibly
            // with a suffix added.
            Assert.StartsWith((string)other.clean_name, ((GameObject)typeof(CustomizeUI).GetField("character_object", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen.GetComponent<CustomizeUI>())).name);

            // Save and close makes the choice current, saves it, and field 2 goes back to the
            // summary.
            press(screen, "SaveAndCloseButton");
            Assert.Equal((string)other.name, (string)CharacterInventory.current_owned_character.name);
            Assert.Equal((string)other.name, (string)saved().current_character_name);
            Assert.Equal((string)other.name, text(screen, "DescriptionTextField2"));   // back to the loadout summary

            press(screen, "CharacterButton");
            icons = GameManager.findGameObjectInChildrenAndSelf(screen, "CharacterSelectionDisplay").GetComponentsInChildren<IconSelectionObjectUI>();
            // Picking the default again with an expired session is refused when saving.
            icons.First(i => i.content_item.name == "Pooli").GetComponent<Button>().onClick.Invoke();
            saveIsRefusedAndShown(() => press(screen, "SaveAndCloseButton"));

            // A weapon picked, then another panel opened: Reset shows the account's weapon again.
            press(screen, "WeaponButton");
            GameManager.findGameObjectInChildrenAndSelf(screen, "WeaponSelectionDisplay").GetComponentInChildren<IconSelectionObjectUI>().GetComponent<Button>().onClick.Invoke();
            press(screen, "CharacterButton");
            press(screen, "ResetButton");
            Assert.Equal((string)WeaponInventory.weapon_definitions[WeaponInventory.current_owned_weapon.name].translated_name, text(screen, "DescriptionTextField2"));
        }
        finally
        {
            // The default character goes back and is saved.
            CharacterInventory.setCurrentCharacter("Pooli");
            PlayerDatabase.saveAllAccountData((e, a) => { });
            UnityEngine.Object.Destroy(menu); Engine.Frame();
        }
    }
}
