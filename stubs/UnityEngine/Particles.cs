// Stand-in for the Unity engine's particle systems: nothing is simulated; a system keeps its
// settings and whether it plays (for its duration unless it loops).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14 }

    public class ParticleSystem : Component
    {
        internal sealed class Settings
        {
            public float duration = 5f, startLifetime = 5f, startSize = 1f, startDelay;
            public bool loop = true, shapeEnabled = true;
            public Vector3 scale = Vector3.one;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public MeshRenderer meshRenderer;
            public SkinnedMeshRenderer skinnedMeshRenderer;
            public Settings Clone() { return (Settings)MemberwiseClone(); }
        }
        Settings m_settings = new Settings();
        float m_startedAt = -1f;
        bool m_paused;

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct MainModule
        {
            readonly Settings s;
            internal MainModule(Settings s) { this.s = s; }
            public float duration { get { return s.duration; } set { s.duration = value; } }
            /// <summary>
            /// startLifetime and startDelay can only be read here, while Unity's MainModule also
            /// lets them be set.
            /// </summary>
            public MinMaxCurve startLifetime { get { return s.startLifetime; } }
            public MinMaxCurve startDelay { get { return s.startDelay; } }
        }
        public struct ShapeModule
        {
            readonly Settings s;
            internal ShapeModule(Settings s) { this.s = s; }
            public bool enabled { get { return s.shapeEnabled; } set { s.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return s.shapeType; } set { s.shapeType = value; } }
            public Vector3 scale { get { return s.scale; } set { s.scale = value; } }
            public MeshRenderer meshRenderer { get { return s.meshRenderer; } set { s.meshRenderer = value; } }
            public SkinnedMeshRenderer skinnedMeshRenderer { get { return s.skinnedMeshRenderer; } set { s.skinnedMeshRenderer = value; } }
        }

        public MainModule main { get { return new MainModule(m_settings); } }
        public ShapeModule shape { get { return new ShapeModule(m_settings); } }
        public float duration { get { return m_settings.duration; } }
        public bool loop { get { return m_settings.loop; } set { m_settings.loop = value; } }
        public float startLifetime { get { return m_settings.startLifetime; } }
        public float startSize { get { return m_settings.startSize; } set { m_settings.startSize = value; } }
        public float time { get { return m_startedAt < 0f ? 0f : Time.time - m_startedAt; } set { m_startedAt = Time.time - value; } }

        public bool isPlaying
        {
            get
            {
                if (m_startedAt < 0f || m_paused) return false;
                if (m_settings.loop || Time.time - m_startedAt < m_settings.startDelay + m_settings.duration + m_settings.startLifetime) return true;
                m_startedAt = -1f;
                return false;
            }
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            if (isPlaying) return true;
            if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this && c.isPlaying) return true;
            return false;
        }
        void Each(bool withChildren, System.Action<ParticleSystem> act)
        {
            act(this);
            if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) act(c);
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { Each(withChildren, p => { if (p.m_paused) p.m_paused = false; else p.m_startedAt = Time.time; }); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => { p.m_startedAt = -1f; p.m_paused = false; }); }
        /// <summary>
        /// The stop behaviour is ignored, so StopEmitting also ends the system at once and IsAlive
        /// turns false, where in Unity the live particles play out and IsAlive stays true until
        /// they die.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { Each(withChildren, p => p.m_paused = p.m_startedAt >= 0f); }
        /// <summary>
        /// Clear does nothing here; in Unity it removes the live particles without stopping the
        /// system.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { Each(withChildren, p => { p.m_startedAt = (restart || p.m_startedAt < 0f ? Time.time : p.m_startedAt) - t; p.m_paused = true; }); }

        internal override void ResetForClone()
        {
            base.ResetForClone();
            m_settings = m_settings.Clone();
            m_startedAt = -1f;
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
