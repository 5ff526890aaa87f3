// Stand-in for Unity's UnityEvent and UnityEvent<T0>: runtime listeners added, removed and invoked in order, after the
// persistent calls the inspector sets (UnityEditor.Events.UnityEventTools), which a copy made by Instantiate keeps,
// aimed at the copy's own objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string method;
            public object[] arguments;
        }

        public void RemoveAllListeners() { listeners.Clear(); }
        internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
        internal void Remove(Delegate d) { listeners.RemoveAll(x => x.Equals(d)); }

        internal void AddPersistent(Delegate d, params object[] arguments)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)d.Target, method = d.Method.Name, arguments = arguments });
        }

        // dynamic: the event's own arguments, for the calls that take them (no argument set in the inspector)
        internal void InvokePersistent(params object[] dynamic)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                object[] arguments = call.arguments.Length > 0 ? call.arguments : dynamic;
                // Unity matches a persistent call's method by name and parameter types; this stub
                // takes the first public instance method with the same name and the same number of
                // parameters.
                foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    if (m.Name == call.method && m.GetParameters().Length == arguments.Length)
                    {
                        try { m.Invoke(call.target, arguments); }
                        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                        break;
                    }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (Delegate d in listeners.ToArray()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}
