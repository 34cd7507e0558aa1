/*
 * Gives each test a fresh temporary data folder, published through GAME_DATA_PATH, and a reset
 * engine before and after it; parallel test runs are disabled because that variable is
 * process-wide.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty engine with its own saved-data folder.
public abstract class GameTest : IDisposable
{
    protected readonly string data_path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(data_path);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", data_path);
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        // Deleting recursively also removes whatever files the test saved there.
        Directory.Delete(data_path, true);
    }
}
