// Stand-in for the Unity engine's animation: Animator keeps its parameters and the state it is told
// to play (a state with no clip lasts one second of its own time) and runs its controller's states
// (entered by their integer or bool parameter conditions, with their state machine behaviours and animation
// events); Animation keeps its clips and what plays; curves and gradients evaluate for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath, m_Name, m_Tag;
        internal float m_NormalizedTime, m_Length, m_Speed;
        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        /// <summary>A state with no clip does not loop.</summary>
        public bool loop { get { return false; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_Name; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get { return clip != null ? 1f : 0f; } }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The controller's states; the first is the entry state.</summary>
        internal readonly List<ControllerState> m_states = new List<ControllerState>();
    }

    /// <summary>
    /// One state of a controller: it is entered when all its integer parameter conditions hold; it goes
    /// back to the entry state when its clip has played once or its conditions stop holding. Its
    /// behaviours get OnStateEnter/Update/Exit, and its animation events call the object's scripts
    /// when the clip passes their normalized time.
    /// </summary>
    internal sealed class ControllerState
    {
        internal string name;
        internal readonly List<KeyValuePair<int, int>> conditions = new List<KeyValuePair<int, int>>();
        internal readonly List<Type> behaviours = new List<Type>();
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class Animator : Behaviour, IFrameUpdate
    {
        sealed class LayerState { public string name = ""; public int hash; public float start; public float offset; }
        Dictionary<int, object> m_params = new Dictionary<int, object>();
        Dictionary<int, LayerState> m_layers = new Dictionary<int, LayerState>();
        ControllerState m_state;
        StateMachineBehaviour[] m_stateBehaviours = new StateMachineBehaviour[0];
        float m_lastNormalizedTime;
        internal override void ResetForClone()
        {
            base.ResetForClone();
            m_params = new Dictionary<int, object>(m_params);
            m_layers = m_layers.ToDictionary(p => p.Key, p => new LayerState { name = p.Value.name, hash = p.Value.hash, start = p.Value.start, offset = p.Value.offset });
            m_state = null;
            m_stateBehaviours = new StateMachineBehaviour[0];
        }

        /// <summary>A state's conditions: an integer parameter of the value, or a bool parameter (Param=1 for true).</summary>
        bool Holds(ControllerState s) { return s.conditions.All(c => (Get<bool>(c.Key) ? 1 : Get<int>(c.Key)) == c.Value); }

        /// <summary>Each frame: the controller's transitions, then the current state's events and behaviours.</summary>
        void IFrameUpdate.FrameUpdate()
        {
            RuntimeAnimatorController controller = runtimeAnimatorController;
            if (controller == null || controller.m_states.Count == 0) return;
            ControllerState entry = controller.m_states[0];
            if (m_state == null) { EnterState(entry); return; }
            // The first other state in list order whose conditions all hold is entered at once,
            // with no transition time. A state with no conditions is reached only as the entry.
            ControllerState next = controller.m_states.FirstOrDefault(s => s != m_state && s.conditions.Count > 0 && Holds(s));
            if (next == null && m_state != entry && (GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f || !Holds(m_state))) next = entry;
            if (next != null)
            {
                AnimatorStateInfo left = GetCurrentAnimatorStateInfo(0);
                // A state that has played through is still updated while it leaves (as in its exit transition).
                if (left.normalizedTime >= 1f) foreach (StateMachineBehaviour b in m_stateBehaviours) Run(() => b.OnStateUpdate(this, left, 0));
                foreach (StateMachineBehaviour b in m_stateBehaviours) Run(() => b.OnStateExit(this, left, 0));
                EnterState(next);
                return;
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (AnimationEvent e in m_state.events)
                if (e.time > m_lastNormalizedTime && e.time <= info.normalizedTime) FireEvent(e);
            m_lastNormalizedTime = info.normalizedTime;
            foreach (StateMachineBehaviour b in m_stateBehaviours) Run(() => b.OnStateUpdate(this, info, 0));
        }

        void EnterState(ControllerState state)
        {
            m_state = state;
            Play(state.name, 0, 0f);
            // Starting below 0 lets an event at time 0 fire on the first update, because an event
            // fires when its time is above the last value and at most the current one.
            m_lastNormalizedTime = -1f;
            // New behaviour instances are made at each entry, so fields set during one visit are
            // gone on the next. Unity keeps one instance per state for each animator.
            m_stateBehaviours = state.behaviours.Select(t => (StateMachineBehaviour)ScriptableObject.CreateInstance(t)).ToArray();
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in m_stateBehaviours) Run(() => b.OnStateEnter(this, info, 0));
        }

        /// <summary>An animation event calls the method of that name on the object's scripts, with the event's int as its one argument if it takes one.</summary>
        void FireEvent(AnimationEvent e)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = null;
                for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == e.functionName && x.GetParameters().Length <= 1);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                // The argument follows the parameter type. Enums and int get intParameter, string
                // gets stringParameter, float gets floatParameter, and any other type is handed
                // the int. Unity also passes the AnimationEvent or its object.
                object[] args = ps.Length == 0 ? null : new[] { ps[0].ParameterType.IsEnum ? Enum.ToObject(ps[0].ParameterType, e.intParameter)
                    : ps[0].ParameterType == typeof(string) ? e.stringParameter : ps[0].ParameterType == typeof(float) ? (object)e.floatParameter : e.intParameter };
                Run(() => m.Invoke(mb, args));
            }
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static int StringToHash(string name)
        {
            // A stable 32-bit hash of the name (CRC-32), so that a name and its hash always agree.
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// Counts the layers touched through Play or GetCurrentAnimatorStateInfo, as the highest
        /// index plus one and at least 1. Unity counts the controller's layers instead.
        /// </summary>
        public int layerCount { get { return Math.Max(1, m_layers.Count == 0 ? 1 : m_layers.Keys.Max() + 1); } }
        public bool isInitialized { get { return gameObject != null && gameObject.activeInHierarchy; } }

        T Get<T>(int id) { return m_params.TryGetValue(id, out object v) && v is T t ? t : default(T); }
        public void SetInteger(string name, int value) { m_params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_params[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_params[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetBool(string name, bool value) { m_params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_params[id] = value; }
        public bool GetBool(int id) { return Get<bool>(id); }

        LayerState Layer(int layer)
        {
            // A negative layer, such as Play's default of -1, means layer 0 here. Unity searches
            // every layer for the state instead.
            if (layer < 0) layer = 0;
            if (!m_layers.TryGetValue(layer, out LayerState s)) m_layers[layer] = s = new LayerState { start = Time.time };
            return s;
        }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            LayerState s = Layer(layer);
            s.name = stateName ?? "";
            PlayHash(s, StringToHash(s.name), normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { LayerState s = Layer(layer); s.name = null; PlayHash(s, stateNameHash, normalizedTime); }
        void PlayHash(LayerState s, int hash, float normalizedTime)
        {
            bool same = s.hash == hash;
            s.hash = hash;
            if (!same || !float.IsNegativeInfinity(normalizedTime)) { s.start = Time.time; s.offset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime; }
        }
        /// <summary>
        /// CrossFade switches at once and ignores transitionDuration, unlike Unity, which blends
        /// over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateNameHash, layer, normalizedTime); }
        public void Rebind() { m_params.Clear(); m_layers.Clear(); }
        /// <summary>
        /// Does nothing here. In Unity this call evaluates the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState s = Layer(layerIndex);
            return new AnimatorStateInfo
            {
                m_FullPath = s.hash, m_Name = s.hash, m_Tag = s.hash, m_Length = 1f, m_Speed = 1f,
                m_NormalizedTime = s.offset + (Time.time - s.start) * speed,
            };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; }
        public AnimationEvent[] events { get { return m_events.ToArray(); } set { m_events.Clear(); if (value != null) m_events.AddRange(value); } }
    }

    public sealed class AnimationState
    {
        internal float m_start;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        /// <summary>
        /// Time is worked out from Time.time and the current speed rather than accumulated as in
        /// Unity, and it does not wrap at the clip's length. A speed of 0 is taken as 1 when the
        /// time is set.
        /// </summary>
        public float time { get { return (Time.time - m_start) * speed; } set { m_start = Time.time - value / (speed == 0f ? 1f : speed); } }
    }

    /// <summary>The legacy Animation component: a named set of clips; a clip plays for its length unless it loops.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_states = new List<AnimationState>();
        AnimationState m_playing;
        internal override void ResetForClone()
        {
            base.ResetForClone();
            m_states = m_states.Select(x => new AnimationState { clip = x.clip, name = x.name, speed = x.speed, weight = x.weight, wrapMode = x.wrapMode }).ToList();
            m_playing = null;
        }
        public AnimationClip clip { get; set; }
        /// <summary>
        /// Nothing reads this here, so no clip starts by itself, unlike Unity.
        /// </summary>
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return m_states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
        public void AddClip(AnimationClip c, string newName)
        {
            RemoveClip(newName);
            m_states.Add(new AnimationState { clip = c, name = newName, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
        }
        public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }

        AnimationState StateOf(AnimationClip c)
        {
            if (c == null) return null;
            AnimationState s = m_states.FirstOrDefault(x => x.clip == c);
            if (s == null) { AddClip(c, c.name); s = this[c.name]; }
            return s;
        }
        public bool Play() { return Play(clip != null ? StateOf(clip) : m_states.FirstOrDefault()); }
        public bool Play(string animation) { return Play(this[animation]); }
        bool Play(AnimationState s)
        {
            if (s == null) return false;
            // The state that is replaced keeps enabled set to true. Unity's Play stops the other
            // states in the same layer.
            m_playing = s; s.enabled = true; s.time = 0f;
            return true;
        }
        public void Stop() { if (m_playing != null) m_playing.enabled = false; m_playing = null; }
        public void Stop(string name) { if (m_playing != null && m_playing.name == name) Stop(); }
        public bool isPlaying
        {
            get
            {
                if (m_playing == null || !m_playing.enabled) return false;
                WrapMode w = m_playing.wrapMode != WrapMode.Default ? m_playing.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                if (m_playing.time < m_playing.length) return true;
                m_playing.enabled = false;
                return false;
            }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent;
        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } }
        public float outTangent { get { return m_OutTangent; } }
    }

    /// <summary>A curve of keys evaluated as cubic Hermite segments (clamped at both ends).</summary>
    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { if (keys != null) { m_keys.AddRange(keys); Sort(); } }
        void Sort() { m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        public Keyframe[] keys { get { return m_keys.ToArray(); } }
        public int length { get { return m_keys.Count; } }
        /// <summary>
        /// Evaluate ignores both wrap modes and always clamps to the end keys, whereas Unity loops
        /// or ping-pongs as they are set.
        /// </summary>
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public int AddKey(Keyframe key)
        {
            if (m_keys.Any(k => k.time == key.time)) return -1;
            m_keys.Add(key); Sort();
            return m_keys.IndexOf(key);
        }
        public void RemoveKey(int index) { m_keys.RemoveAt(index); }
        public float Evaluate(float time)
        {
            if (m_keys.Count == 0) return 0f;
            if (time <= m_keys[0].time) return m_keys[0].value;
            Keyframe last = m_keys[m_keys.Count - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * m1;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }
    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour and alpha keys blended linearly (white, opaque with no keys).</summary>
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])m_colorKeys.Clone(); } set { m_colorKeys = value.OrderBy(k => k.time).ToArray(); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])m_alphaKeys.Clone(); } set { m_alphaKeys = value.OrderBy(k => k.time).ToArray(); } }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        public Color Evaluate(float time)
        {
            Color c = Blend(m_colorKeys.Select(k => (k.time, k.color)).ToArray(), time, Color.white);
            float a = Blend(m_alphaKeys.Select(k => (k.time, new Color(k.alpha, 0, 0, 0))).ToArray(), time, Color.white).r;
            c.a = a;
            return c;
        }
        static Color Blend((float time, Color c)[] keys, float t, Color none)
        {
            if (keys.Length == 0) return none;
            if (t <= keys[0].time) return keys[0].c;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    float span = keys[i].time - keys[i - 1].time;
                    return Color.Lerp(keys[i - 1].c, keys[i].c, span > 0f ? (t - keys[i - 1].time) / span : 1f);
                }
            return keys[keys.Length - 1].c;
        }
    }
}
