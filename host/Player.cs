// The player's actions, one a line, as the start reads them: wait N, key NAME, hold NAME|PATH N, click PATH, set PATH VALUE,
// mouse X Y, press 0|1, drag X1 Y1 X2 Y2, receive METHOD ARGS, remote KEY VALUE, screen, quit. A path or a text with spaces goes in double
// quotes; NAME#N in a path is the N-th (from 1) of the siblings of that name.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
            string rest = line;
            string action = Next(ref rest);
            if (action == null || action.StartsWith("#")) return;
            switch (action)
            {
                case "wait": Frames(Number(ref rest, 1)); break;
                case "key": Hold(Key(Next(ref rest)), 1); break;
                case "hold":
                    string name = Next(ref rest);
                    if (Enum.TryParse(name, true, out KeyCode key) && !char.IsDigit(name[0])) Hold(key, Number(ref rest, 1));
                    else Hold(Find(name), Number(ref rest, 1));
                    break;
                case "press": Hold(KeyCode.Mouse0 + Number(ref rest, 0), 1); break;
                case "mouse":
                    Input.SetMouse(new Vector3(Number(ref rest, 0), Number(ref rest, 0), 0f));
                    Frames(1);
                    break;
                case "drag":
                    Drag(new Vector3(Number(ref rest, 0), Number(ref rest, 0), 0f), new Vector3(Number(ref rest, 0), Number(ref rest, 0), 0f));
                    break;
                case "click": UserActions.Click(Find(Next(ref rest))); Frames(1); break;
                case "set": UserActions.Set(Find(Next(ref rest)), rest.Trim()); Frames(1); break;
                case "receive": Receive(Next(ref rest), rest); Frames(1); break;
                case "remote": Remote(Next(ref rest), rest.Trim()); Frames(1); break;
                case "screen": Screen(); break;
                case "quit": Application.Quit(); break;
                default: throw new ArgumentException("unknown action: " + line);
            }
        }

        // The line's next word, or the text between double quotes; null at the end of the line.
        static string Next(ref string rest)
        {
            rest = rest.TrimStart();
            if (rest.Length == 0) return null;
            bool quoted = rest[0] == '"';
            int end = quoted ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
            if (end < 0) end = rest.Length;
            string word = quoted ? rest.Substring(1, end - 1) : rest.Substring(0, end);
            rest = rest.Substring(Math.Min(end + 1, rest.Length));
            return word;
        }

        static int Number(ref string rest, int fallback)
        {
            string word = Next(ref rest);
            if (word == null) return fallback;
            if (!int.TryParse(word, out int n)) throw new ArgumentException("not a whole number: " + word);
            return n;
        }

        static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name ?? "", true);
        }

        static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("no path");
            int hash = path.IndexOf('#'), slash = hash < 0 ? -1 : path.LastIndexOf('/', hash);
            GameObject go = hash < 0 ? GameObject.Find(path) : slash < 0 ? null : Below(Find(path.Substring(0, slash)).transform, path.Substring(slash + 1));
            if (go == null || !go.activeInHierarchy) throw new ArgumentException("nothing active at " + path);
            return go;
        }

        // The object at that path below t, NAME#N being the N-th child of that name.
        static GameObject Below(Transform t, string path)
        {
            foreach (string part in path.Split('/'))
            {
                string[] name = part.Split('#');
                int n = name.Length > 1 ? int.Parse(name[1]) : 1;
                t = t.Cast<Transform>().Where(c => c.name == name[0]).ElementAtOrDefault(n - 1);
                if (t == null) return null;
            }
            return t.gameObject;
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

        // The pointer held down on a UI object for that many frames.
        static void Hold(GameObject target, int frames)
        {
            GameObject pressed = UserActions.Press(target);
            Frames(Math.Max(frames, 1));
            UserActions.Release(target, pressed);
            Frames(1);
        }

        // The left button goes down at one point, the pointer moves to the other over ten frames, and the button comes up.
        static void Drag(Vector3 from, Vector3 to)
        {
            Input.SetMouse(from);
            Frames(1);
            Input.Press(KeyCode.Mouse0);
            Frames(1);
            for (int i = 1; i <= 10; i++)
            {
                Input.SetMouse(from + (to - from) * (i / 10f));
                Frames(1);
            }
            Input.Release(KeyCode.Mouse0);
            Frames(1);
        }

        // Another player in the room calls the game's [PunRPC] method of that name: the server delivers it to the view that
        // has it, the arguments read from the line by the method's parameter types (a Vector3 as three numbers).
        static void Receive(string method, string rest)
        {
            if (PhotonNetwork.room == null) throw new ArgumentException("not in a room: no other player can send");
            foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
                foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(c => c.Name == method && c.IsDefined(typeof(PunRPC), true));
                    if (m == null) continue;
                    object[] args = new object[m.GetParameters().Length];
                    for (int i = 0; i < args.Length; i++) args[i] = Argument(m.GetParameters()[i].ParameterType, ref rest);
                    PhotonNetwork.DeliverFromServer(view, method, args);
                    return;
                }
            throw new ArgumentException("no view takes the call " + method);
        }

        // The remote settings service delivers a value: true or false as a flag, anything else as a text.
        static void Remote(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("no key");
            RemoteSettings.SetRemoteValue(key, bool.TryParse(value, out bool flag) ? flag : (object)value);
        }

        static object Argument(Type type, ref string rest)
        {
            if (type == typeof(Vector3))
                return new Vector3((float)Argument(typeof(float), ref rest), (float)Argument(typeof(float), ref rest), (float)Argument(typeof(float), ref rest));
            string word = Next(ref rest);
            if (word == null) throw new ArgumentException("too few arguments: a " + type.Name + " is missing");
            try { return Convert.ChangeType(word, type, CultureInfo.InvariantCulture); }
            catch (FormatException) { throw new ArgumentException("not a " + type.Name + ": " + word); }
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
