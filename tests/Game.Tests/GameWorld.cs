using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game started once, as the host starts it (the Intro scene, the intro tapped away), on the
// server stand-in, and left at the main menu. The game keeps its state in static classes, so the
// tests of one run share this world: each job's test starts from the main menu and leaves it there.
public class GameWorld
{
    public readonly GameServer.StandInServer server = ServerFixture.start();
    public readonly string data_path = Path.Combine(Path.GetTempPath(), "game-world-" + Guid.NewGuid().ToString("N"));

    public GameWorld()
    {
        Directory.CreateDirectory(data_path);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", data_path);
        Engine.Reset();
        Engine.scene_builders[IntroSceneObjects.SCENE_NAME] = IntroSceneObjects.build;
        SceneManager.LoadScene(IntroSceneObjects.SCENE_NAME);
        Engine.Frame();
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        if (!Engine.RunUntil(() => SceneManager.GetActiveScene().name == "NewMainMenu" && GameStartUp.data_loading_has_finished, 2000))
            throw new InvalidOperationException("The game did not reach the main menu.");
    }

    // Runs frames until the condition holds; fails the test if it never does.
    public static void runUntil(Func<bool> condition, int frames = 2000)
    {
        Assert.True(Engine.RunUntil(condition, frames), "the condition was not met within " + frames + " frames");
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameWorld> { }
