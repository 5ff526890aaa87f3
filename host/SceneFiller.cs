// Fills the serialized references that the scene file would hold: a reference to a type that one scene object carries
// gets that object; any other gets a blank child object of that type, or a blank prefab for a single one of the game's
// own components;
// missing art is a blank placeholder; arrays get the length the code indexes (the table the scene gives).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public class SceneFiller
    {
        // Blank objects made for a reference get their own references filled too, to this depth.
        const int Depth = 3;

        // Game objects the game makes as it runs (ships, fighters): a scene never holds a reference to one.
        static readonly Type[] runtimeOnly = { typeof(Ship), typeof(Skeleton) };

        readonly List<GameObject> scene;
        readonly Dictionary<string, int> arrayLengths;

        SceneFiller(List<GameObject> scene, Dictionary<string, int> arrayLengths)
        {
            this.scene = scene;
            this.arrayLengths = arrayLengths;
        }

        public static void Fill(IEnumerable<GameObject> roots, Dictionary<string, int> arrayLengths)
        {
            List<GameObject> list = roots.ToList();
            SceneFiller filler = new SceneFiller(list.SelectMany(Tree).ToList(), arrayLengths);
            foreach (GameObject root in list) filler.FillTree(root, 0);
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform)
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        void FillTree(GameObject root, int depth)
        {
            foreach (Component c in Tree(root).SelectMany(g => g.GetComponents<Component>()).ToList())
                foreach (FieldInfo f in SerializedFields(c.GetType()))
                    FillField(c, f, depth);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        yield return f;
        }

        void FillField(Component owner, FieldInfo f, int depth)
        {
            Type type = f.FieldType;
            if (type.IsArray)
            {
                Array array = (Array)f.GetValue(owner);
                if ((array != null && array.Length > 0) || !arrayLengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int length)) return;
                array = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++) array.SetValue(Make(owner, f.Name + i, type.GetElementType(), false, depth), i);
                f.SetValue(owner, array);
                return;
            }
            if (f.GetValue(owner) is Object existing && existing != null) return;
            object value = Make(owner, f.Name, type, true, depth);
            if (value != null) f.SetValue(owner, value);
        }

        object Make(Component owner, string name, Type type, bool shared, int depth)
        {
            if (type == typeof(GameObject)) return depth < Depth ? Shaped(Child(owner, name), owner.GetType().Name + "." + name) : null;
            if (type == typeof(Transform) && depth < Depth) return Shaped(Child(owner, name), owner.GetType().Name + "." + name).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (shared)
                {
                    Component[] carried = scene.SelectMany(g => g.GetComponents(type)).ToArray();
                    if (carried.Length == 1) return carried[0];
                }
                if (type.IsAbstract || depth >= Depth || runtimeOnly.Contains(type)) return null;
                if (shared && type.Assembly != typeof(Object).Assembly) return Prefab(owner.GetType().Name + "." + name, type, depth);
                GameObject child = Shaped(Child(owner, name), owner.GetType().Name + "." + name);
                return child.GetComponent(type) ?? child.AddComponent(type);
            }
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2);
            if (type == typeof(AudioClip)) return new AudioClip();
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(Mesh)) return new Mesh();
            return null;
        }

        // A game component that no scene object carries is a prefab the code instantiates: an asset, not in the scene.
        Component Prefab(string path, Type type, int depth)
        {
            Resources.Register(path, () => Shaped(new GameObject(type.Name, typeof(RectTransform), type), path));
            GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));
            FillTree(prefab, depth + 1);
            return prefab.GetComponent(type);
        }

        // Children and components that the code reads from this object (SceneShapes).
        static GameObject Shaped(GameObject go, string field)
        {
            foreach (string row in SceneShapes.Rows)
            {
                string[] parts = row.Split(' ');
                if (parts[0] != field) continue;
                Transform t = go.transform;
                if (parts[1] != ".")
                    foreach (string index in parts[1].Split('/'))
                    {
                        int i = int.Parse(index);
                        while (t.childCount <= i) new GameObject(t.name + t.childCount, typeof(RectTransform)).transform.SetParent(t, false);
                        t = t.GetChild(i);
                    }
                Type component = parts[2] == "-" ? null : parts[2] == "Renderer" ? typeof(MeshRenderer) : typeof(Button).Assembly.GetType(
                    (parts[2] == "Canvas" || parts[2].EndsWith("Renderer") || parts[2] == "MeshFilter" ? "UnityEngine." : "UnityEngine.UI.") + parts[2]);
                if (component != null && t.GetComponent(component) == null) t.gameObject.AddComponent(component);
            }
            return go;
        }

        GameObject Child(Component owner, string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
