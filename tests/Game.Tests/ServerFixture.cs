// Starts the game's server stand-in (stubs/GameServer) inside the test process, once per test run, on a
// free loopback port, and points the game's HTTP stand-in at it through http_proxy.
//
// Why at assembly load: the BestHTTP stand-in sends through one shared HttpClient, and .NET reads
// http_proxy / no_proxy once per process, when the first request of any HttpClient goes out. The proxy
// setting must therefore be in place before any test sends anything. A module initializer runs when this
// test assembly is loaded, before xunit creates any test class, and starts the server there.
//
// Use: a server-using test class derives from GameTest as usual and calls ServerFixture.start() in its
// constructor. That returns the one running server (url, recorded mails) and states the dependency; it
// never starts a second server.
using System;
using System.Runtime.CompilerServices;
using GameServer;

public static class ServerFixture
{
    private static readonly object gate = new object();
    private static StandInServer running_server;

#pragma warning disable CA2255 // a module initializer in a test assembly is what makes it run first
    [ModuleInitializer]
    internal static void startWithTheTestAssembly()
    {
        // The tests may run from a build folder outside the repository: point the engine at its
        // Resources folder.
        if (Environment.GetEnvironmentVariable("GAME_RESOURCES") == null)
            Environment.SetEnvironmentVariable("GAME_RESOURCES", System.IO.Path.GetFullPath(System.IO.Path.Combine(sourceFolder(), "../../Resources")));
        start();
    }

    static string sourceFolder([CallerFilePath] string path = "") { return System.IO.Path.GetDirectoryName(path); }
#pragma warning restore CA2255

    public static StandInServer start()
    {
        lock (gate)
        {
            if (running_server == null)
            {
                running_server = StandInServer.StartAsync(0).GetAwaiter().GetResult();

                Environment.SetEnvironmentVariable("http_proxy", running_server.url.ToString());
                Environment.SetEnvironmentVariable("no_proxy", null);
                Environment.SetEnvironmentVariable("NO_PROXY", null);
            }

            return running_server;
        }
    }
}
