// The start: plays the engine's part for the first scene, runs frames until the main menu is
// open, and prints what was loaded.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        string stopped = null;
        Engine.scene_builders[IntroSceneObjects.SCENE_NAME] = IntroSceneObjects.build;
        SceneManager.LoadScene(IntroSceneObjects.SCENE_NAME);
        Engine.Frame();
        GameStartUp.onStopGame += () => stopped = "the game stopped (GameStartUp.stopGame)";

        // The intro waits for a tap: press and lift once it runs.
        Engine.RunFrames(30);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);

        bool open = Engine.RunUntil(() => stopped != null || SceneManager.GetActiveScene().name == "NewMainMenu" && GameStartUp.data_loading_has_finished);
        if (Engine.quit_requested) stopped = "the game quit (Application.Quit)";
        if (!open || stopped != null)
        {
            Console.WriteLine("Start failed: " + (stopped ?? "the main menu did not open"));
            foreach (Exception e in Engine.errors) Console.WriteLine(e);
            return 1;
        }
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("User: " + Account.username + (Account.is_guest ? " (guest)" : ""));
        return 0;
    }
}
