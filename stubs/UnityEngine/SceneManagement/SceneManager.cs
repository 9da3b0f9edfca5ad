// Stand-in for Unity: scenes. A scene is what the Host's builder of that name creates; loading one
// destroys every object that is not DontDestroyOnLoad (see Engine.LoadScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    internal sealed class SceneData {
        static int s_nextHandle;
        public readonly string name;
        public readonly int buildIndex;
        public readonly int handle = ++s_nextHandle;
        public bool isLoaded = true;
        public SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene {
        readonly SceneData m_data;
        internal Scene(SceneData data) { m_data = data; }
        public string name { get { return m_data?.name; } }
        public int buildIndex { get { return m_data?.buildIndex ?? -1; } }
        public int handle { get { return m_data?.handle ?? 0; } }
        public bool isLoaded { get { return m_data != null && m_data.isLoaded; } }
        internal static SceneData DontDestroyOnLoadScene { get { return Engine.s_ddol; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// This stub always reports LoadSceneMode.Single; Unity passes the mode the scene was
        /// actually loaded with, which can be Additive.
        /// </summary>
        internal static void RaiseLoaded(Scene s) { sceneLoaded?.Invoke(s, LoadSceneMode.Single); }

        public static Scene GetActiveScene() { return new Scene(Engine.s_activeScene); }

        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, null); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneName(sceneBuildIndex), null); }
        public static AsyncOperation LoadSceneAsync(string sceneName) {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Engine.SceneName(sceneBuildIndex)); }
    }
}
