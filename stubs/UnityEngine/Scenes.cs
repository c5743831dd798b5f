// Stand-in for Unity: scenes and the scene manager (a scene is a root object holding the class of the same name).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly string name;
        internal readonly int handle = ++nextHandle;
        internal bool loaded;
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public bool isLoaded => d != null && d.loaded;
        public int handle => d?.handle ?? 0;
        /// <summary>
        /// This is always -1 here. Unity gives the scene's index in the build settings list and
        /// returns -1 only for scenes not in that list.
        /// </summary>
        public int buildIndex => -1;
        /// <summary>
        /// The path is always built from the scene name under Assets/Scenes, whatever folder the
        /// scene came from. Unity returns the scene's real asset path.
        /// </summary>
        public string path => d == null ? "" : "Assets/Scenes/" + d.name + ".unity";
        public int rootCount => GetRootGameObjects().Length;
        public bool IsValid() => d != null && d.loaded;
        public GameObject[] GetRootGameObjects() => d == null ? new GameObject[0] : Engine.Roots(d).ToArray();
        public static bool operator ==(Scene a, Scene b) => a.d == b.d;
        public static bool operator !=(Scene a, Scene b) => a.d != b.d;
        public override bool Equals(object o) => o is Scene s && s.d == d;
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "(invalid scene)";
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.Loaded.Count;
        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || scene.d == Engine.DdolScene) { Debug.LogError("SetActiveScene: scene is not loaded"); return false; }
            Engine.ActiveScene = scene.d;
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(Engine.Loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(Engine.Loaded.FirstOrDefault(s => s.name == name));

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName, mode);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName, mode, true);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.RequestUnload(scene.d);
    }
}
