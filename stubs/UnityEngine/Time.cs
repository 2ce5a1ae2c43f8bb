// Stand-in for the Unity engine (UnityEngine.Time): frame time measured on the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static double s_lastFrame;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        /// <summary>
        /// The fixed timestep stays at 0.02 and has no setter here, unlike Unity, where
        /// fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float maximumDeltaTime { get; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)(s_clock.Elapsed.TotalSeconds + s_away); } }
        /// <summary>The seconds the application spent in the background (EngineLoop.PauseApplication): the real clock went on.</summary>
        static double s_away;
        internal static void Away(float seconds) { s_away += seconds; }

        internal static void BeginFrame()
        {
            double now = s_clock.Elapsed.TotalSeconds;
            float dt = frameCount == 0 ? 0f : System.Math.Min((float)(now - s_lastFrame), maximumDeltaTime);
            s_lastFrame = now;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            smoothDeltaTime = smoothDeltaTime == 0f ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
        }
        internal static void EndFrame() { frameCount++; }
    }
}
