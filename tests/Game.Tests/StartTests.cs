using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// The start as the host runs it (host/: the Intro scene, the intro tapped away, frames until the
// main menu), each in a process of its own with its own saved data.
public class StartTests : GameTest
{
    readonly string server_url = ServerFixture.start().url.ToString();

    string start(string proxy)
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

    [Fact]
    public void FirstStartOpensTheMainMenuAsAGuest()
    {
        string output = start(server_url);

        Assert.StartsWith("exit 0\nScene: NewMainMenu\nUser: Guest (guest)\nUser token: none", output);
        Assert.Contains("6 characters", output);
    }
}
