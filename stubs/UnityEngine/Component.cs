// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject?.transform; } }
        public override string name { get { return m_gameObject?.name ?? base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public bool CompareTag(string t) { return m_gameObject.tag == t; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }

        internal virtual void ResetForClone() { m_destroyed = false; }
        internal virtual void DestroyComponent(bool wasActive) { m_destroyed = true; }
        internal override void DestroyNow()
        {
            // Destroying a Transform destroys its whole GameObject here. Unity refuses to destroy
            // a Transform and logs an error instead.
            if (this is Transform) { m_gameObject.DestroyNow(); return; }
            if (m_destroyed) return;
            DestroyComponent(m_gameObject.activeInHierarchy);
            m_gameObject.m_components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy) EngineLoop.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_onEnabled;
        internal List<Coroutine> m_coroutines = new List<Coroutine>();
        internal List<EngineLoop.PendingInvoke> m_invokes = new List<EngineLoop.PendingInvoke>();

        internal override void ResetForClone()
        {
            base.ResetForClone();
            m_awoken = m_started = m_onEnabled = false;
            m_coroutines = new List<Coroutine>();
            m_invokes = new List<EngineLoop.PendingInvoke>();
        }
        internal override void DestroyComponent(bool wasActive)
        {
            if (m_destroyed) return;
            if (wasActive && m_onEnabled) { m_onEnabled = false; EngineLoop.Message(this, "OnDisable"); }
            if (m_awoken) EngineLoop.Message(this, "OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
            base.DestroyComponent(wasActive);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null);
            var co = StartCoroutine(routine);
            co.m_methodName = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_coroutines.ToArray()) if (c.m_methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { m_invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking(string methodName) { return m_invokes.Exists(i => i.method == methodName); }
    }
}
