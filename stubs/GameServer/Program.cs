// Stand-in for the game's server: the command-line start.
//   dotnet run --project stubs/GameServer -- --port 5080 [--data <folder>]
// listens on 127.0.0.1 (port 0 = a free port), prints the URL, and runs until Ctrl+C. The game reaches
// it with http_proxy=<that URL>.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace GameServer
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            int port = 0;
            string data_directory = null;

            for (int i = 0; i < args.Length; i++)
            {
                string argument = args[i];
                string value = i + 1 < args.Length ? args[i + 1] : null;

                if ((argument == "--port" || argument == "-p") && value != null
                    && int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out port) && port <= 65535)
                {
                    i++;
                }
                else if (argument == "--data" && value != null)
                {
                    data_directory = value;
                    i++;
                }
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--port <0-65535>] [--data <folder with the data files>]");
                    return 2;
                }
            }

            StandInServer server = await StandInServer.StartAsync(port, data_directory);

            Console.WriteLine("Game server stand-in listening on " + server.url);
            Console.WriteLine("Point the game at it with: http_proxy=" + server.url);

            await server.WaitForShutdownAsync();
            await server.DisposeAsync();
            return 0;
        }
    }
}
