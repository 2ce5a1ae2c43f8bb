// Stand-in for the Unity engine: the player loop that Unity runs around the scripts. It keeps the
// live objects, sends the MonoBehaviour messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause, FixedUpdate once a frame), steps coroutines, runs Invoke,
// destroys at the end of the frame, and loads the scenes that a host registers by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>An engine component that does its own work once a frame (after Update), such as a navigation agent walking.</summary>
    internal interface IFrameUpdate { void FrameUpdate(); }

    public static class EngineLoop
    {
        internal sealed class PendingInvoke { public string method; public float at; public float repeat; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_endOfFrame = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_delayed = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<string> s_sceneOrder = new List<string>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly List<(string name, bool additive, AsyncOperation op)> s_pendingScenes = new List<(string, bool, AsyncOperation)>();
        static readonly Dictionary<int, string> s_loadedScenes = new Dictionary<int, string>();
        static int s_lastHandle, s_buildingHandle;
        internal static int CurrentSceneHandle;
        /// <summary>The scene a new object belongs to: the one being built, else the active one.</summary>
        internal static int SceneForNewObjects { get { return s_buildingHandle != 0 ? s_buildingHandle : CurrentSceneHandle; } }
        internal static string SceneName(int handle) { return s_loadedScenes.TryGetValue(handle, out string n) ? n : ""; }
        internal static bool QuitRequested;

        /// <summary>Registers a scene by name: <paramref name="build"/> creates its objects.</summary>
        public static void RegisterScene(string name, Action build) { if (!s_scenes.ContainsKey(name)) s_sceneOrder.Add(name); s_scenes[name] = build; }

        internal static IEnumerable<GameObject> LiveObjects() { return s_objects.Where(g => !g.m_destroyed).ToArray(); }

        internal static AsyncOperation RequestScene(string name, bool additive)
        {
            var op = new AsyncOperation();
            s_pendingScenes.Add((name, additive, op));
            return op;
        }

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        public static void LoadSceneNow(string name) { LoadSceneNow(name, false); }
        /// <summary>Loads a scene at once; a single load first destroys every object not kept by DontDestroyOnLoad.</summary>
        public static void LoadSceneNow(string name, bool additive)
        {
            if (!s_scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.m_dontDestroyOnLoad)) go.DestroyNow();
                s_loadedScenes.Clear();
            }
            int handle = ++s_lastHandle;
            s_loadedScenes[handle] = name;
            if (!additive || CurrentSceneHandle == 0) CurrentSceneHandle = handle;
            s_buildingHandle = handle;
            try { build(); }
            finally { s_buildingHandle = 0; }
            UnityEngine.SceneManagement.SceneManager.RaiseLoaded(new UnityEngine.SceneManagement.Scene(handle),
                additive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
        }

        /// <summary>Unloads a loaded scene other than the last one: its objects are destroyed.</summary>
        internal static bool UnloadScene(string name)
        {
            int handle = s_loadedScenes.FirstOrDefault(p => p.Value == name).Key;
            if (handle == 0 || s_loadedScenes.Count < 2) return false;
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && g.m_scene == handle && !g.m_dontDestroyOnLoad)) go.DestroyNow();
            s_loadedScenes.Remove(handle);
            if (CurrentSceneHandle == handle) CurrentSceneHandle = s_loadedScenes.Keys.First();
            return true;
        }

        /// <summary>Runs frames until Application.Quit() or <paramref name="maxFrames"/> (0: no limit), paced to the target frame rate.</summary>
        public static void Run(int maxFrames)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int frame = 0; (maxFrames <= 0 || frame < maxFrames) && !QuitRequested; frame++)
            {
                double start = clock.Elapsed.TotalSeconds;
                RunFrame();
                // With no target rate set, this stub paces to 60 frames a second; Unity then uses
                // the platform's default rate.
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double wait = 1.0 / rate - (clock.Elapsed.TotalSeconds - start);
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            Quit();
        }

        /// <summary>
        /// The device sends the application to the background and brings it back after the given seconds of its real clock
        /// (Time.realtimeSinceStartup goes on by them): every live behaviour gets OnApplicationPause(true), then (false).
        /// </summary>
        public static void PauseApplication(float seconds)
        {
            foreach (bool paused in new[] { true, false })
            {
                if (!paused) Time.Away(seconds);
                // Only OnApplicationPause is sent here; on devices Unity also sends
                // OnApplicationFocus around it.
                foreach (MonoBehaviour mb in Behaviours()) if (!mb.m_destroyed) Invoke(mb, "OnApplicationPause", paused, true);
            }
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent here, and no object is destroyed; when Unity quits,
            // it then also sends OnDisable and OnDestroy to the behaviours.
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed) Message(mb, "OnApplicationQuit");
        }

        /// <summary>One frame: scene load, Start, Update, coroutines, Invoke, LateUpdate, destroys.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame();
            var loads = s_pendingScenes.ToArray();
            s_pendingScenes.Clear();
            foreach (var (name, additive, op) in loads)
            {
                LoadSceneNow(name, additive);
                op.Complete();
            }
            foreach (MonoBehaviour mb in Behaviours()) StartIfNeeded(mb);
            // one fixed step a frame, before Update (the frame loop runs near the fixed rate)
            foreach (MonoBehaviour mb in Behaviours()) if (mb.m_started && Runs(mb)) Message(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Behaviours()) if (mb.m_started && Runs(mb)) Message(mb, "Update");
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components.ToArray())
                        if (c is IFrameUpdate u && !c.m_destroyed && (!(c is Behaviour b) || b.enabled)) u.FrameUpdate();
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        foreach (Coroutine co in mb.m_coroutines.ToArray()) if (!mb.m_destroyed && go.activeInHierarchy) Advance(co);
                        RunInvokes(mb);
                    }
            foreach (MonoBehaviour mb in Behaviours()) if (mb.m_started && Runs(mb)) Message(mb, "LateUpdate");
            float now = Time.time;
            foreach (var pair in s_delayed.Where(p => p.Key <= now).ToArray()) { s_delayed.Remove(pair); s_endOfFrame.Add(pair.Value); }
            var dying = s_endOfFrame.ToArray();
            s_endOfFrame.Clear();
            foreach (Object o in dying) if (o) o.DestroyNow();
            Time.EndFrame();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }
        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects()) foreach (Component c in go.m_components) if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }
        static void StartIfNeeded(MonoBehaviour mb)
        {
            if (mb.m_started || !Runs(mb) || !mb.m_awoken) return;
            mb.m_started = true;
            object result = MessageResult(mb, "Start");
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }

        internal static void Created(GameObject go)
        {
            if (!s_objects.Contains(go)) s_objects.Add(go);
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
        }
        internal static void Removed(GameObject go) { s_objects.Remove(go); }
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy && s_objects.Contains(c.gameObject)) Wake(mb);
        }
        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            if (!mb.m_awoken) { mb.m_awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) { mb.m_onEnabled = true; Message(mb, "OnEnable"); }
        }
        internal static void ActiveChanged(GameObject go, bool now)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (now) Wake(mb);
                    else
                    {
                        foreach (Coroutine co in mb.m_coroutines.ToArray()) co.Stop();
                        if (mb.m_onEnabled) { mb.m_onEnabled = false; Message(mb, "OnDisable"); }
                    }
                }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) ActiveChanged(child.gameObject, now);
        }
        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (enabled) Wake(mb);
            else if (mb.m_onEnabled) { mb.m_onEnabled = false; Message(mb, "OnDisable"); }
        }

        internal static void DestroyAtEndOfFrame(Object obj) { if (!s_endOfFrame.Contains(obj)) s_endOfFrame.Add(obj); }
        internal static void DestroyLater(Object obj, float at) { s_delayed.Add(new KeyValuePair<float, Object>(at, obj)); }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            string key = type.FullName + "." + name + (withArgument ? "/1" : "/0");
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0));
            if (found == null && withArgument) found = FindMethod(type, name, false);
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name; exceptions are logged, as Unity does, and the loop goes on.</summary>
        internal static void Message(MonoBehaviour mb, string name) { MessageResult(mb, name); }
        static object MessageResult(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, false);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        internal static bool Invoke(MonoBehaviour mb, string name, object value, bool withArgument)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, withArgument && value != null);
            // An overload whose parameter cannot take the value gives way to the one without a parameter.
            if (m != null && m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = FindMethod(mb.GetType(), name, false) ?? m;
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            mb.m_invokes.Add(new PendingInvoke { method = method, at = Time.time + delay, repeat = repeat });
        }
        static void RunInvokes(MonoBehaviour mb)
        {
            float now = Time.time;
            foreach (PendingInvoke i in mb.m_invokes.ToArray())
            {
                if (i.at > now || !mb.m_invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.at += i.repeat; else mb.m_invokes.Remove(i);
                if (!Runs(mb) && i.repeat > 0f) continue;
                Invoke(mb, i.method, null, false);
            }
        }

        /// <summary>Steps a coroutine until it waits; nested enumerators run on its stack.</summary>
        internal static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_wait != null) { if (!co.m_wait()) return; co.m_wait = null; }
                if (co.m_stack.Count == 0) { co.Stop(); return; }
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Stop(); return; }
                if (co.m_done) return;
                if (!moved) { co.m_stack.Pop(); continue; }
                object current = top.Current;
                int frame = Time.frameCount;
                switch (current)
                {
                    case Coroutine nested: co.m_wait = () => nested.m_done; break;
                    case IEnumerator e: co.m_stack.Push(e); continue;
                    case WaitForSeconds w: { float until = Time.time + w.m_seconds; co.m_wait = () => Time.time >= until; break; }
                    case AsyncOperation op: co.m_wait = () => op.isDone; break;
                    // WaitForEndOfFrame and WaitForFixedUpdate land here and resume at the next
                    // frame's coroutine step; Unity resumes the first at the end of the same
                    // frame, after rendering, and the second after the next FixedUpdate.
                    default: co.m_wait = () => Time.frameCount > frame; break;
                }
                return;
            }
        }
    }
}
