// The engine stand-in's player loop: what Unity does between the game's scripts. The start (host/) calls Frame() once a frame
// and Quit() at the end; tests call Reset() between scenes. Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool BuildingPrefab;
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float rate; }

        // ---- the start's calls ----
        public static void Frame()
        {
            Time.Advance();
            SceneManager.LoadPending();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled || b.destroyed) continue;
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate, the physics step and WaitForFixedUpdate each run exactly once a frame,
            // with physics advanced by the frame's deltaTime, while Unity runs zero or more fixed
            // steps a frame at fixedDeltaTime.
            Each("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            Resume(c => c.wait is WaitForFixedUpdate);
            Each("Update");
            RunInvokes();
            Resume(c => !(c.wait is WaitForEndOfFrame) && !(c.wait is WaitForFixedUpdate));
            RunDestroys(); // Unity's delayed calls after Update: what Update destroyed is gone by LateUpdate
            Each("LateUpdate");
            // One OnGUI call a frame, while Unity calls OnGUI once per GUI event, so usually
            // several times a frame.
            Each("OnGUI");
            Resume(c => c.wait is WaitForEndOfFrame);
            RunDestroys();
            RemoteSettings.SessionFetched();
            Input.EndFrame();
        }

        public static void Quit()
        {
            foreach (Behaviour b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (Behaviour b in behaviours) b.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            QuitRequested = false;
            Time.ResetClock();
            Input.ResetAll();
            SceneManager.ResetScenes();
            Resources.ResetLoaded();
            RemoteSettings.Reset();
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
            Application.ResetLog();
        }

        // ---- registry ----
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed && !g.isPrefab); }
        internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null); }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return AllObjects().Where(g => includeInactive || g.activeInHierarchy);
            return AllObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)
                    && (includeInactive || !(c is Behaviour b) || b.enabled));
        }
        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform c in list[i].transform.children) list.Add(c.gameObject);
            return list;
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabledValue && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) if (!b.destroyed) Wake(b);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) Sleep(b);
            coroutines.RemoveAll(c => c.owner.gameObject == go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy || b.destroyed) return;
            if (b.enabledValue) Wake(b); else Sleep(b);
        }

        internal static void Reparented(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject g in Subtree(go))
            {
                if (!g.activeSelf) continue;
                if (now) Activated(g); else Deactivated(g);
            }
        }

        static void Each(string method)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, method);
        }

        // ---- reflection calls ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        static void Call(Behaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            object result = Invoke(b, m, null);
            if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        internal static object CallByName(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            return Invoke(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
        }

        internal static bool InvokeMessage(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            object result = Invoke(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            if (result is IEnumerator routine) StartCoroutine(b, routine);
            return true;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Resume(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (!which(c) || !c.Ready()) continue;
                Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            c.wait = null;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                c.Wait(y);
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time) continue;
                if (i.rate >= 0f) i.time += Mathf.Max(i.rate, 0.0001f); else invokes.Remove(i);
                if (i.owner.isActiveAndEnabled || i.rate < 0f) CallByName(i.owner, i.method, null);
            }
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var pair in destroyQueue.ToArray())
            {
                if (pair.Value > Time.time) continue;
                destroyQueue.Remove(pair);
                if (pair.Key) DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = Subtree(go);
                foreach (GameObject g in tree) if (g.activeInHierarchy) Deactivated(g);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp, true);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool alone)
        {
            Behaviour b = c as Behaviour;
            if (b != null && !b.destroyed)
            {
                if (alone) Sleep(b);
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                coroutines.RemoveAll(x => x.owner == b);
                invokes.RemoveAll(x => x.owner == b);
            }
            c.destroyed = true;
        }

        // Unity makes the serialized arrays, lists, strings, events and plain serializable classes of a new component non-null.
        internal static void FillSerialized(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && (ft.IsSerializable || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(ft)) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(target, Activator.CreateInstance(ft));
                }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool building = BuildingPrefab;
            BuildingPrefab = true;
            GameObject copy;
            try { copy = CopyTree(source, map); }
            finally { BuildingPrefab = building; }
            foreach (var pair in map.ToList()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            Transform t = copy.transform;
            if (source.transform.parent != null && position == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position != null) { t.position = position.Value; t.rotation = rotation; }
            copy.name = source.name + "(Clone)";
            foreach (GameObject g in Subtree(copy)) g.isPrefab = building;
            if (!building)
                foreach (GameObject g in Subtree(copy))
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                    {
                        behaviours.Add(b);
                        if (g.activeInHierarchy) Wake(b);
                    }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            if (source.transform is RectTransform) copy.UseRectTransform();
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c is Transform tr)
                {
                    map[tr] = copy.transform;
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(nc);
                map[c] = nc;
            }
            CopyFields(source.transform, copy.transform, map);
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentValue = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    bool engineType = f.DeclaringType.Assembly == typeof(Engine).Assembly;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object || value is Delegate || depth > 8) return value;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array src = (Array)value;
                Array arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object o in src) list.Add(CopyValue(o, map, depth + 1));
                return list;
            }
            if (type.IsValueType && type.Assembly == typeof(Engine).Assembly) return value;
            // A public field holding a class without [Serializable] keeps the same instance in the
            // copy, while Unity, which does not serialize such a field, leaves the copy with its
            // own value.
            if (!type.IsSerializable && !type.IsValueType) return value;
            object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            if (!type.IsValueType) map[value] = copy;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
            return copy;
        }
    }
}
