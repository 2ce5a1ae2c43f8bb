// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent): a list of listeners that Invoke runs in order, after
// the persistent calls that a prefab sets (a script's method without arguments, which an instance's copy keeps).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal readonly List<KeyValuePair<Object, string>> m_PersistentCalls = new List<KeyValuePair<Object, string>>();
        protected void InvokePersistent()
        {
            foreach (var c in m_PersistentCalls.ToArray())
                c.Key.GetType().GetMethod(c.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null).Invoke(c.Key, null);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in m_calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in m_calls.ToArray()) c(arg0); }
    }
}
