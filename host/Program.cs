// The start: does Unity's part for the game's scripts. It sets up the engine stand-in (data folder, seed, the signed-in
// player), builds the main scene, runs Awake/Start and the frames, and reads the player's actions from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options options = Options.Parse(args);
            if (options == null)
            {
                Console.Error.WriteLine("usage: Program [--data FOLDER] [--seed N] [--user NAME]");
                return 2;
            }
            Start(options);
            Player player = new Player(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                player.Act(line);
            Engine.Quit();
            return 0;
        }

        public static void Start(Options options)
        {
            Engine.Reset();
            Application.persistentDataPath = options.DataFolder;
            Directory.CreateDirectory(options.DataFolder);
            UnityEngine.Random.InitState(options.Seed);
            Services.SignIn.Init(options.User);
            MainScene.Build();
            Engine.Frame();
        }
    }

    public class Options
    {
        public string DataFolder = Path.Combine(Environment.CurrentDirectory, "data");
        public int Seed = Environment.TickCount;
        public string User;

        public static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                if (i + 1 >= args.Length) return null;
                switch (args[i])
                {
                    case "--data": o.DataFolder = Path.GetFullPath(args[++i]); break;
                    case "--seed": if (!int.TryParse(args[++i], out o.Seed)) return null; break;
                    case "--user": o.User = args[++i]; break;
                    default: return null;
                }
            }
            return o;
        }
    }
}
