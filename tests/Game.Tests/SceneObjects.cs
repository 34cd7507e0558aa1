using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What the tests create in place of the scenes, which are not written: screen objects and their
// serialized fields, set as a scene sets them; and the start, run as the host runs it.
public static class SceneObjects
{
    public static GameObject child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type c in components) go.AddComponent(c);
        return go;
    }

    // A player's tap on a screen's button: the object of that name below the screen.
    public static void press(GameObject screen, string button)
    {
        GameManager.findGameObjectInChildrenAndSelf(screen, button).GetComponent<Button>().onClick.Invoke();
    }

    // A serialized field (or, given a Type, a static one), set as the scene sets it.
    public static void set(object target, string field, object value)
    {
        Type type = target as Type ?? target.GetType();
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(f.IsStatic ? null : target, value); return; }
        }
        throw new MissingFieldException(type.Name, field);
    }

    // The main menu's screen root: NewMainMenuUI with its named buttons, the canvas and the screens.
    public static GameObject mainMenu(Action<GameObject> add_screens)
    {
        GameObject root = child(null, "NewMainMenuUI");
        root.SetActive(false);
        foreach (string name in new[] { "SupportEmail", "MessageOfTheDayNumber", "LootCrateNewItemsAmountNumber" })
            child(root, name, typeof(Text));
        child(root, "LogoutUI");
        child(root, "MainMenuCanvas");
        foreach (string name in new[] { "MessageOfTheDayButton", "ShopButton", "LootCrateButton", "PlayButton", "CustomizeButton", "OptionsButton", "DemoItemsButton", "QuitButton", "StatsButton" })
            child(root, name, typeof(Button));
        add_screens(root);
        root.AddComponent<NewMainMenuUI>();
        root.SetActive(true);
        return root;
    }

    // The crate screen under the main menu: LootCrateUI, its reveal panel and the box it spawns.
    public static GameObject lootCrateScreen(GameObject root, out GameObject box_template)
    {
        GameObject screen = child(root, "LootCrateUI");
        screen.SetActive(false);
        GameObject content = child(screen, "LootCrateContentUI");
        content.SetActive(false);
        child(content, "UnlockedContentIcon", typeof(Image));
        foreach (string name in new[] { "ItemNameText", "ItemDescriptionText", "ItemUnlockedText", "ContinueText" })
            child(content, name, typeof(Text));
        content.AddComponent<LootCrateContentUI>();
        LootCrateUI ui = screen.AddComponent<LootCrateUI>();
        ui.close_button = child(screen, "CloseButton", typeof(Button)).GetComponent<Button>();
        ui.loot_crate_count_text = child(screen, "CrateCountText", typeof(Text)).GetComponent<Text>();

        box_template = child(null, "LootBox");
        box_template.SetActive(false);
        box_template.AddComponent<AudioSource>();
        LootBoxOpener opener = box_template.AddComponent<LootBoxOpener>();
        set(opener, "animator", box_template.AddComponent<Animator>());
        set(opener, "particle_system", box_template.AddComponent<ParticleSystem>());
        opener.chain_1_parts = new[] { child(box_template, "Chain1", typeof(Rigidbody)) };
        opener.chain_2_parts = new[] { child(box_template, "Chain2", typeof(Rigidbody)) };
        opener.chain_3_parts = new[] { child(box_template, "Chain3", typeof(Rigidbody)) };
        set(ui, "loot_box_prefab", box_template);
        return screen;
    }

    // Runs the start (host/) in a process of its own on the given saved data and server; returns
    // "exit N" and what it printed.
    public static string startHost(string data_path, string proxy)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(IntroSceneObjects).Assembly.Location + "\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["GAME_DATA_PATH"] = data_path;
        info.Environment["http_proxy"] = proxy;
        using (Process host = Process.Start(info))
        {
            host.ErrorDataReceived += (sender, e) => { };
            host.BeginErrorReadLine();
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(120000));
            return "exit " + host.ExitCode + "\n" + output;
        }
    }
}
