// Stand-in for Unity's SceneManagement: scenes built by host code registered by name, loaded at the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneRecord
    {
        internal readonly string name;
        internal SceneRecord(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneRecord record;
        internal Scene(SceneRecord record) { this.record = record; }

        public string name => record?.name;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (var go in Engine.objects)
                if (!go.destroyed && go.transform.parent == null && go.ownScene == record) roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly List<SceneRecord> loaded = new List<SceneRecord>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode, SceneRecord unload, AsyncOperation op)> queue =
            new List<(string, LoadSceneMode, SceneRecord, AsyncOperation)>();
        static SceneRecord active, building;
        internal static SceneRecord dontDestroyOnLoad = new SceneRecord("DontDestroyOnLoad");

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetActiveScene() => new Scene(active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            queue.Add((sceneName, mode, null, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var record = loaded.Find(s => s.name == sceneName);
            if (record == null || loaded.Count == 1)
            {
                Debug.LogError(record == null ? "Scene to unload is invalid: " + sceneName : "Unloading the last loaded scene is not supported.");
                return null;
            }
            var op = new AsyncOperation();
            queue.Add((sceneName, LoadSceneMode.Additive, record, op));
            return op;
        }

        internal static void Register(string name, Action build) => builders[name] = build;

        internal static void Reset()
        {
            loaded.Clear();
            builders.Clear();
            queue.Clear();
            active = building = null;
            dontDestroyOnLoad = new SceneRecord("DontDestroyOnLoad");
        }

        // The scene being built, else the active one (an untitled scene is made when there is none).
        internal static SceneRecord SceneForNewObject()
        {
            if (building != null) return building;
            if (active == null)
            {
                active = new SceneRecord("");
                loaded.Add(active);
            }
            return active;
        }

        internal static void ProcessQueue()
        {
            var list = queue.ToArray();
            queue.Clear();
            foreach (var q in list)
            {
                if (q.unload != null) Unload(q.unload);
                else Load(q.name, q.mode);
                q.op.isDone = true;
            }
        }

        // A Single load destroys every scene's objects except those kept by DontDestroyOnLoad; the new scene's
        // objects wake after its build returns.
        internal static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray()) Unload(s);
                Time.levelLoaded = Time.now;
            }
            var record = new SceneRecord(name);
            loaded.Add(record);
            if (mode == LoadSceneMode.Single || active == null) active = record;
            builders.TryGetValue(name, out var build);
            Engine.BeginDefer();
            building = record;
            try { build?.Invoke(); }
            finally
            {
                building = null;
                Engine.EndDefer();
            }
        }

        static void Unload(SceneRecord record)
        {
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.ownScene == record) Engine.Remove(go);
            loaded.Remove(record);
            if (active == record) active = loaded.Count > 0 ? loaded[0] : null;
        }
    }
}
