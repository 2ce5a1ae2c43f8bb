// Stands in for NGUI (EventDelegate): a call to a method, kept as a delegate or as a target
// behaviour and a method name (with the values its method takes, each fixed or bound to an object's
// field, EventDelegate.Parameter), run by buttons, toggles, inputs and tweens.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // A prefab keeps the target, the method and its values; a copy of the prefab calls its own copy of the target.
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] bool mHasTarget;
    [SerializeField] string mMethodName;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }
    /// <summary>A delegate that a prefab names (the engine stand-in's file form), with the values its method takes.</summary>
    EventDelegate(MonoBehaviour target, string methodName, Parameter[] parameters) { Set(target, methodName); mParameters = parameters; }
    [SerializeField] Parameter[] mParameters;

    /// <summary>A value the method takes: read at each call from the object's field or property named, or fixed.</summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        // A fixed value (the prefab form's "(2)"), which a copy keeps.
        [SerializeField] object mValue;

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { mValue = val; }

        public object value
        {
            get
            {
                string name = this.field;
                if (obj == null || string.IsNullOrEmpty(name)) return mValue;
                PropertyInfo p = obj.GetType().GetProperty(name);
                if (p != null) return p.GetValue(obj, null);
                FieldInfo f = obj.GetType().GetField(name);
                return f != null ? f.GetValue(obj) : null;
            }
        }
    }

    /// <summary>The behaviour whose method is called (null for a delegate of another object).</summary>
    public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mHasTarget = !ReferenceEquals(value, null); mCallback = null; } }
    public string methodName { get { return mMethodName; } }

    public void Set(Callback call)
    {
        mCallback = call;
        mMethodName = call?.Method.Name;
        mTarget = call?.Target as MonoBehaviour;
        mHasTarget = !ReferenceEquals(mTarget, null);
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mCallback = null;
        mTarget = target;
        mHasTarget = !ReferenceEquals(target, null);
        mMethodName = methodName;
    }

    /// <summary>Forgets the target, the method and the delegate.</summary>
    public void Clear()
    {
        mTarget = null;
        mHasTarget = false;
        mMethodName = null;
        mCallback = null;
    }

    /// <summary>Calls the method; false when there is nothing to call or its behaviour is gone.</summary>
    public bool Execute()
    {
        if (mHasTarget && mTarget == null) return false;
        if (mCallback == null && mHasTarget && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo m = null;
            for (Type t = mTarget.GetType(); t != null && m == null; t = t.BaseType)
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == mMethodName && c.GetParameters().Length == (mParameters?.Length ?? 0)) { m = c; break; }
            if (m == null)
            {
                Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
                return false;
            }
            MonoBehaviour target = mTarget;
            Parameter[] parameters = mParameters;
            mCallback = () =>
            {
                try { m.Invoke(target, parameters == null ? null : Array.ConvertAll(parameters, p => p.value)); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            };
        }
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    /// <summary>Runs every delegate of the list in order (the list may change while it runs).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null) del.Execute();
        }
    }
}
