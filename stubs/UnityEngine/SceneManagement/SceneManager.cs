// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are loaded by name at the next
// frame from what the host registered with EngineLoop.RegisterScene.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        public string name { get { return EngineLoop.SceneName(m_handle); } }
        public override bool Equals(object o) { return o is Scene s && s.m_handle == m_handle; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineLoop.RequestScene(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineLoop.RequestScene(sceneName, mode == LoadSceneMode.Additive); }
        /// <summary>Unloads an additively loaded scene (destroying its objects); false if it is not loaded or is the only scene.</summary>
        public static bool UnloadScene(string sceneName) { return EngineLoop.UnloadScene(sceneName); }
    }
}
