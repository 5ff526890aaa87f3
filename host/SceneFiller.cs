// Fills the serialized references that the scene file would hold: a reference to a type that one scene object carries
// gets that object; any other gets a blank child object of that type (missing art is a blank placeholder); arrays get
// the length the code indexes (the table the scene gives).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class SceneFiller
    {
        public static void Fill(IEnumerable<GameObject> roots, Dictionary<string, int> arrayLengths)
        {
            List<GameObject> all = roots.SelectMany(Tree).ToList();
            foreach (Component c in all.SelectMany(g => g.GetComponents<Component>()).ToList())
                foreach (FieldInfo f in SerializedFields(c.GetType()))
                    Fill(c, f, all, arrayLengths);
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform)
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        yield return f;
        }

        static void Fill(Component owner, FieldInfo f, List<GameObject> all, Dictionary<string, int> arrayLengths)
        {
            Type type = f.FieldType;
            if (type.IsArray)
            {
                Array array = (Array)f.GetValue(owner);
                if ((array != null && array.Length > 0) || !arrayLengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int length)) return;
                array = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++) array.SetValue(Make(owner, f.Name + i, type.GetElementType(), all, false), i);
                f.SetValue(owner, array);
                return;
            }
            if (f.GetValue(owner) is Object existing && existing != null) return;
            object value = Make(owner, f.Name, type, all, true);
            if (value != null) f.SetValue(owner, value);
        }

        static object Make(Component owner, string name, Type type, List<GameObject> all, bool shared)
        {
            if (type == typeof(GameObject)) return Child(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (shared)
                {
                    Component[] carried = all.SelectMany(g => g.GetComponents(type)).ToArray();
                    if (carried.Length == 1) return carried[0];
                }
                if (type.IsAbstract) return null;
                return Child(owner, name).AddComponent(type);
            }
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2);
            if (type == typeof(AudioClip)) return new AudioClip();
            if (type == typeof(Material)) return new Material((Shader)null);
            return null;
        }

        static GameObject Child(Component owner, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
