// The start: does Unity's part for the game's scripts. It sets up the engine stand-in (data folder, seed, the signed-in
// player), builds the main scene, runs Awake/Start and the frames, and reads the player's actions from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
            {
                try { player.Act(line); }
                catch (ArgumentException e) { Console.WriteLine("can't: " + e.Message); }
            }
            Engine.Quit();
            return 0;
        }

        public static void Start(Options options)
        {
            Engine.Reset();
            ReloadStatics();
            Application.persistentDataPath = options.DataFolder;
            Directory.CreateDirectory(options.DataFolder);
            UnityEngine.Random.InitState(options.Seed);
            Services.SignIn.Init(options.User);
            MainScene.Build();
            Engine.Frame();
        }

        // Unity starts the game's scripts with their static fields as declared: a second start in one process does too.
        // The first start takes the declared values; each later start puts them back (collections as fresh copies).
        static List<KeyValuePair<FieldInfo, object>> declaredStatics;

        static void ReloadStatics()
        {
            if (declaredStatics == null)
            {
                declaredStatics = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type type in typeof(H_Core).Assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters) continue;
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) declaredStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
                }
                return;
            }
            foreach (var pair in declaredStatics) pair.Key.SetValue(null, Copy(pair.Value));
        }

        static object Copy(object value)
        {
            if (value is Array array) return array.Clone();
            if (value is System.Collections.ICollection && value.GetType().IsGenericType)
                return Activator.CreateInstance(value.GetType(), value);
            return value;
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
