// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal Func<bool> m_wait;
        internal string m_methodName;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_root = routine; m_stack.Push(routine); }
        internal void Stop() { m_done = true; m_stack.Clear(); m_owner?.m_coroutines.Remove(this); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_until;
        public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_isDone;
        public bool isDone { get { return m_isDone; } internal set { m_isDone = value; } }
        /// <summary>
        /// Progress here is 0, then 1 when done; Unity reports values in between.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// A handler added after completion is never called in this stub, unlike Unity, which calls
        /// it at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
