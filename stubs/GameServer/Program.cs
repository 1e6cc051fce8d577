// Stand-in for the game's server: the console entry, `GameServer [port] [levelsDir]` (or GAME_SERVER_PORT, GAME_SERVER_LEVELS).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = string.IsNullOrEmpty(portText) ? 8099 : int.Parse(portText);
            string levels = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_LEVELS");
            if (string.IsNullOrEmpty(levels))
                levels = DefaultLevelsDir();

            Server server = new Server();
            server.Start(port, levels);
            Console.WriteLine("GameServer on 127.0.0.1:" + server.Port + ", levels from " + levels);
            Thread.Sleep(Timeout.Infinite);
        }

        // src/Resources/LevelData/levels of the repo holding this app or the current directory.
        private static string DefaultLevelsDir()
        {
            string relative = Path.Combine("src", "Resources", "LevelData", "levels");
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
                        return Path.Combine(dir.FullName, relative);
                }
            }
            return Path.GetFullPath(relative);
        }
    }
}
