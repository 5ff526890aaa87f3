// The player's actions, one a line, as the start reads them: wait N, key NAME, hold NAME N, click PATH, set PATH VALUE,
// mouse X Y, press 0|1, screen, quit.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public class Player
    {
        readonly TextWriter output;

        public Player(TextWriter output) { this.output = output; }

        public void Act(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            switch (words[0])
            {
                case "wait": Frames(Number(words, 1, 1)); break;
                case "key": Hold(Key(words), 1); break;
                case "hold": Hold(Key(words), Number(words, 2, 1)); break;
                case "press": Hold(KeyCode.Mouse0 + Number(words, 1, 0), 1); break;
                case "mouse":
                    Input.SetMouse(new Vector3(Number(words, 1, 0), Number(words, 2, 0), 0f));
                    Frames(1);
                    break;
                case "click": UserActions.Click(Find(words[1])); Frames(1); break;
                case "set": UserActions.Set(Find(words[1]), words.Length > 2 ? words[2] : ""); Frames(1); break;
                case "screen": Screen(); break;
                case "quit": Application.Quit(); break;
                default: throw new ArgumentException("unknown action: " + line);
            }
        }

        static int Number(string[] words, int index, int fallback)
        {
            return words.Length > index ? int.Parse(words[index].Split(' ')[0]) : fallback;
        }

        static KeyCode Key(string[] words)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), words[1].Split(' ')[0], true);
        }

        static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) throw new ArgumentException("nothing active at " + path);
            return go;
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
        }

        static void Hold(KeyCode key, int frames)
        {
            Input.Press(key);
            Frames(Math.Max(frames, 1));
            Input.Release(key);
            Frames(1);
        }

        void Screen()
        {
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)))
                output.WriteLine(Path(text.transform) + ": " + text.text);
        }

        static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
