// Stand-in for Unity's SceneManagement: scenes are built by code that the example registers under
// each scene's name. Loading takes effect at the end of the frame. Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool building;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static SceneData activeScene;
        internal static readonly SceneData dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad" };

        static SceneManager() => Reset();

        /// <summary>Registers the code that builds a scene, as the editor would have saved it.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene(activeScene);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            // An unregistered name throws here, whereas Unity logs an error for a scene it cannot
            // load.
            if (!builders.ContainsKey(name)) throw new ArgumentException($"Scene '{name}' is not registered");
            var operation = new AsyncOperation();
            pending.Add((name, mode, operation));
            return operation;
        }

        /// <summary>
        /// Objects are destroyed at once and the returned operation is already done, whereas Unity
        /// unloads a scene over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            foreach (GameObject go in Engine.gameObjects.ToArray())
                if (go.transform.parent == null && go.sceneData == scene.data) Engine.DestroyNow(go);
            loaded.Remove(scene.data);
            if (activeScene == scene.data) activeScene = loaded.FirstOrDefault();
            return new AsyncOperation { isDone = true };
        }

        /// <summary>
        /// Any object is moved, even one with a parent; Unity accepts only root objects.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneData = scene.data;

        internal static void ProcessLoads()
        {
            var loads = pending.ToArray();
            pending.Clear();
            foreach (var (name, mode, operation) in loads)
            {
                if (mode == LoadSceneMode.Single)
                    foreach (SceneData scene in loaded.ToArray()) UnloadSceneAsync(new Scene(scene));
                var data = new SceneData { name = name, building = true };
                loaded.Add(data);
                if (mode == LoadSceneMode.Single) activeScene = data;
                SceneData previous = activeScene;
                activeScene = data;
                builders[name]();
                activeScene = previous;
                // Like a loaded scene, every object is in place before the first Awake is sent.
                data.building = false;
                foreach (GameObject go in Engine.gameObjects.ToArray())
                    if (go.transform.parent == null && go.sceneData == data && go.live && go.activeInHierarchy) Engine.Activate(go);
                operation.isDone = true;
            }
        }

        internal static void Reset()
        {
            pending.Clear();
            loaded.Clear();
            activeScene = new SceneData { name = "Untitled" };
            loaded.Add(activeScene);
        }
    }
}
