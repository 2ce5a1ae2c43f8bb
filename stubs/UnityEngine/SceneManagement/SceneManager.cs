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
        public int handle { get { return m_handle; } }
        public string name { get { return m_handle == EngineLoop.CurrentSceneHandle ? EngineLoop.CurrentSceneName : ""; } }
        public int buildIndex { get { return EngineLoop.SceneIndex(name); } }
        public bool isLoaded { get { return m_handle == EngineLoop.CurrentSceneHandle; } }
        public bool IsValid() { return m_handle != 0; }
        public GameObject[] GetRootGameObjects() { return EngineLoop.RootObjects(); }
        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene s && s.m_handle == m_handle; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
        public static Scene GetActiveScene() { return new Scene(EngineLoop.CurrentSceneHandle); }
        public static int sceneCount { get { return 1; } }
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineLoop.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestScene(EngineLoop.SceneNameAt(sceneBuildIndex) ?? ("#" + sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineLoop.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineLoop.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineLoop.RequestScene(EngineLoop.SceneNameAt(sceneBuildIndex) ?? ("#" + sceneBuildIndex)); }
    }
}
