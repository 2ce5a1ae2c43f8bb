// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent): a list of listeners that Invoke runs in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_calls.Add(call); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in m_calls.ToArray()) c(arg0); }
    }
}
