// Stand-in for uLink's engine hook: a hidden behaviour whose Update polls every network socket once
// a frame, and the dispatch that hands what arrived to the scripts: uLink_On... messages by name,
// and RPCs to the methods marked [RPC].
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace uLink
{
    internal sealed class NetworkPump : UnityEngine.MonoBehaviour
    {
        static NetworkPump s_pump;
        static readonly List<Action> s_pollers = new List<Action>();

        /// <summary>Raised when the application quits, before the process ends: each connection closes in order.</summary>
        internal static event Action Quitting;

        /// <summary>Polls <paramref name="poll"/> once a frame from now on (the pump object is made when first needed).</summary>
        internal static void Register(Action poll)
        {
            if (!s_pollers.Contains(poll)) s_pollers.Add(poll);
            Ensure();
        }
        internal static void Unregister(Action poll) { s_pollers.Remove(poll); }

        internal static void Ensure()
        {
            if (s_pump != null) return;
            var go = new GameObject("uLink Network");
            s_pump = go.AddComponent<NetworkPump>();
            DontDestroyOnLoad(go);
        }

        void Update()
        {
            foreach (Action poll in s_pollers.ToArray())
            {
                try { poll(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Link.PollClosing();
        }

        void OnApplicationQuit()
        {
            Network.Shutdown();
            Quitting?.Invoke();
        }
    }

    internal static class Dispatch
    {
        static readonly Dictionary<string, MethodInfo[]> s_rpcMethods = new Dictionary<string, MethodInfo[]>();
        static readonly Dictionary<string, MethodInfo[]> s_messages = new Dictionary<string, MethodInfo[]>();

        /// <summary>Sends a uLink message (uLink_OnPlayerConnected ...) to every active behaviour of the scene, as Unity's messages go.</summary>
        internal static bool ToScene(string message, params object[] args)
        {
            bool any = false;
            foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
                any |= Message((UnityEngine.MonoBehaviour)o, message, args);
            return any;
        }

        /// <summary>Sends a message to the behaviours of one object.</summary>
        internal static void ToObject(GameObject go, string message, params object[] args)
        {
            if (go == null) return;
            foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
                if (mb != null && mb.enabled) Message(mb, message, args);
        }

        /// <summary>Calls the message method if the behaviour has one, with the arguments it takes (all of them, or none).</summary>
        internal static bool Message(UnityEngine.MonoBehaviour target, string message, params object[] args)
        {
            if (target == null) return false;
            Type type = target.GetType();
            string key = type.FullName + "/" + message;
            if (!s_messages.TryGetValue(key, out MethodInfo[] methods))
            {
                methods = AllMethods(type).Where(m => m.Name == message).ToArray();
                s_messages[key] = methods;
            }
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] call;
                if (ps.Length == 0) call = null;
                else if (ps.Length == args.Length && Fits(ps, args, out call)) { }
                else continue;
                Invoke(target, m, call);
                return true;
            }
            return false;
        }

        /// <summary>Calls the [RPC] methods named <paramref name="name"/> on the behaviours given, converting the arguments to the parameter
        /// types; when the method takes one parameter more, of the type of <paramref name="info"/>, the info goes last. False when none took the call.</summary>
        internal static bool Rpc(IEnumerable<UnityEngine.MonoBehaviour> targets, string name, object[] args, object info)
        {
            bool any = false;
            foreach (UnityEngine.MonoBehaviour mb in targets)
            {
                if (mb == null) continue;
                foreach (MethodInfo m in RpcMethods(mb.GetType(), name))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    object[] call = null;
                    if (ps.Length == args.Length && Fits(ps, args, out call)) { }
                    else if (info != null && ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType.IsInstanceOfType(info)
                             && Fits(ps.Take(args.Length).ToArray(), args, out call))
                        call = call.Concat(new[] { info }).ToArray();
                    else continue;
                    Invoke(mb, m, call);
                    any = true;
                    break;
                }
            }
            return any;
        }

        static IEnumerable<MethodInfo> RpcMethods(Type type, string name)
        {
            string key = type.FullName + "/" + name;
            if (!s_rpcMethods.TryGetValue(key, out MethodInfo[] methods))
            {
                methods = AllMethods(type).Where(m => m.Name == name && m.IsDefined(typeof(RPCAttribute), true)).ToArray();
                s_rpcMethods[key] = methods;
            }
            return methods;
        }

        static IEnumerable<MethodInfo> AllMethods(Type type)
        {
            for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return m;
        }

        static bool Fits(ParameterInfo[] ps, object[] args, out object[] call)
        {
            call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                if (!BitStream.Convert(args[i], ps[i].ParameterType, out call[i])) return false;
            return true;
        }

        static void Invoke(UnityEngine.MonoBehaviour target, MethodInfo m, object[] call)
        {
            try
            {
                object result = m.Invoke(target, call);
                if (result is IEnumerator routine && target != null) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
}
