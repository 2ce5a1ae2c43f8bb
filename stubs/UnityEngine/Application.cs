// Stand-in for the Unity engine (UnityEngine.Application): quitting, frame rate, and paths under
// the game's folder (the nearest folder upward from the working folder that holds data/).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        /// <summary>Runs each log callback; as in the engine, an exception a callback throws goes no further than here.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            foreach (LogCallback callbacks in new[] { logMessageReceived, logMessageReceivedThreaded })
                foreach (Delegate handler in callbacks?.GetInvocationList() ?? new Delegate[0])
                {
                    try { ((LogCallback)handler)(condition, stackTrace, type); }
                    catch (Exception e) { Console.Error.WriteLine("Exception in a log callback: " + e.GetType().Name + ": " + e.Message); }
                }
        }
        public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }

        static string s_root;
        /// <summary>The game's folder: the nearest folder upward from the working folder that holds data/.</summary>
        public static string rootPath
        {
            get
            {
                if (s_root != null) return s_root;
                for (var dir = new DirectoryInfo(Environment.CurrentDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "data"))) return s_root = dir.FullName;
                return s_root = Environment.CurrentDirectory;
            }
        }
        static string Under(params string[] parts)
        {
            string p = Path.Combine(rootPath, Path.Combine(parts));
            Directory.CreateDirectory(p);
            return p;
        }
        public static string dataPath { get { return Path.Combine(rootPath, "data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath { get { return Under("run", "persistent"); } }

        public static void Quit() { EngineLoop.QuitRequested = true; }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// The platform, the network reachability and the isPlaying and isEditor flags are fixed
        /// here, unlike Unity, which reports the real ones.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get; } = "1.0.0";
        public static string identifier { get; } = "com.game.client";
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Only logs the URL here. Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }
}
