// Stand-in for UnityEngine.SceneManagement: scenes are builders that the host registers by name
// (build index = order of registration, 0 first), loaded Single or Additive at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes here are builder callbacks registered by name and run by the simulator, and loads and
    /// unloads wait in a list until the end of the frame.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal SceneData data;
        public string name { get { return data?.name; } }
        public bool IsValid() { return data != null && SceneManager.loaded.Contains(data); }
        /// <summary>
        /// A default Scene with no data gives an empty array, where Unity throws an
        /// ArgumentException for a scene that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.Where(g => !g.destroyed).ToArray(); }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        // Prefabs: objects kept outside the scenes, as assets.
        internal static readonly SceneData assets = new SceneData { name = "Assets" };
        static SceneData active;
        static SceneData loading;
        static readonly List<Action> pending = new List<Action>();

        /// <summary>The scene new objects go into: the one being built, else the active one.</summary>
        internal static SceneData target
        {
            get
            {
                if (loading != null) { return loading; }
                if (active == null) { active = new SceneData { name = "Untitled" }; loaded.Add(active); }
                return active;
            }
        }

        internal static IEnumerable<SceneData> Loaded() { return loaded.Concat(new[] { dontDestroy }).ToList(); }

        /// <summary>Registers a scene: its builder creates the scene's objects (the host's part).</summary>
        public static void Register(string name, Action build)
        {
            int index = builders.FindIndex(b => b.Key == name);
            if (index >= 0) { builders[index] = new KeyValuePair<string, Action>(name, build); }
            else { builders.Add(new KeyValuePair<string, Action>(name, build)); }
        }

        internal static void Clear()
        {
            loaded.Clear(); pending.Clear(); builders.Clear();
            dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
            active = null; loading = null;
        }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene { data = loaded[index] }; }
        public static Scene GetActiveScene() { return new Scene { data = target }; }
        public static Scene GetSceneByName(string name) { return new Scene { data = loaded.FirstOrDefault(s => s.name == name) }; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) { return false; }
            active = scene.data;
            return true;
        }

        public static void LoadScene(int index) { LoadScene(builders[index].Key); }
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { Queue(name, mode); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { return Queue(name, mode); }

        /// <summary>
        /// This queues the unload even for a name that isn't loaded or for the last loaded scene,
        /// where Unity returns null.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add(() =>
            {
                SceneData s = loaded.FirstOrDefault(x => x.name == name);
                if (s != null) { Unload(s); }
                op.isDone = true;
            });
            return op;
        }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            if (!builders.Any(b => b.Key == name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                op.isDone = true;
                return op;
            }
            pending.Add(() => { Load(name, mode); op.isDone = true; });
            return op;
        }

        /// <summary>Loads a scene now: the host's first scene, and queued loads at the end of a frame.</summary>
        public static void Load(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToList()) { Unload(s); }
            }
            SceneData scene = new SceneData { name = name };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) { active = scene; }
            loading = scene;
            try { Simulator.Build(builders.First(b => b.Key == name).Value); }
            finally { loading = null; }
            foreach (MonoBehaviour b in scene.roots.SelectMany(r => r.Behaviours(true)).OrderBy(Simulator.Order).ToList()) { b.Activate(); }
        }

        static void Unload(SceneData s)
        {
            foreach (GameObject root in s.roots.ToList()) { Simulator.Kill(root); }
            loaded.Remove(s);
            if (active == s) { active = loaded.FirstOrDefault(); }
        }

        internal static void ProcessLoads()
        {
            while (pending.Count > 0)
            {
                Action a = pending[0];
                pending.RemoveAt(0);
                a();
            }
        }
    }
}
