// Stand-in for Unity's SceneManager: the main scene plus additive scenes that the start's registry builds by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
        public bool isLoaded { get { return sceneName != null && SceneManager.loadedScenes.Contains(sceneName); } }
        /// <summary>
        /// Unity gives the scene's index in the build settings; this stub gives its place in the
        /// list of loaded scenes, so the index shifts when an earlier scene is unloaded.
        /// </summary>
        public int buildIndex { get { return sceneName == null ? -1 : SceneManager.loadedScenes.IndexOf(sceneName); } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return isLoaded; }
        public GameObject[] GetRootGameObjects()
        {
            string n = sceneName;
            return Engine.Roots().Where(g => g.sceneName == n).ToArray();
        }
    }

    public static class SceneManager
    {
        public const string MainSceneName = "Main";
        static readonly Dictionary<string, Action> registry = new Dictionary<string, Action>();
        internal static readonly List<string> loadedScenes = new List<string> { MainSceneName };
        internal static string activeSceneName = MainSceneName;
        internal static string BuildingScene;
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // The start registers the additive scenes by name: the action builds the scene's objects. Not Unity API.
        public static void Register(string name, Action build) { registry[name] = build; }

        public static Scene GetActiveScene() { return new Scene { sceneName = activeSceneName }; }
        public static Scene GetSceneByName(string name) { return new Scene { sceneName = loadedScenes.Contains(name) ? name : null }; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            activeSceneName = scene.name;
            return true;
        }

        // Like Unity, the scene comes in on the next frame; Engine.Frame calls LoadPending first.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!registry.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            // The mode is ignored: Single does not unload the scenes already loaded, as it does in
            // Unity, and sceneLoaded always reports Additive.
            AsyncOperation op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void LoadPending()
        {
            foreach (var load in pending.ToArray())
            {
                pending.Remove(load);
                loadedScenes.Add(load.Key);
                BuildingScene = load.Key;
                try { registry[load.Key](); }
                finally { BuildingScene = null; }
                load.Value.Finish();
                sceneLoaded?.Invoke(new Scene { sceneName = load.Key }, LoadSceneMode.Additive);
            }
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(new Scene { sceneName = sceneName }); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            foreach (GameObject root in scene.GetRootGameObjects()) Object.Destroy(root);
            loadedScenes.Remove(scene.name);
            if (activeSceneName == scene.name) activeSceneName = MainSceneName;
            AsyncOperation op = new AsyncOperation();
            // The operation is finished before it is returned, where Unity completes the unload on
            // later frames.
            op.Finish();
            return op;
        }

        internal static void ResetScenes()
        {
            pending.Clear();
            loadedScenes.Clear();
            loadedScenes.Add(MainSceneName);
            activeSceneName = MainSceneName;
            sceneLoaded = null;
        }
    }
}
