// Stand-in for the Unity engine's scene manager. Scenes are not written: a scene loads empty, and
// whoever plays the engine's part (the host, a test) creates what it holds through
// Engine.scene_builders, before sceneLoaded is raised as the engine does once a scene's objects
// have woken up. A switch destroys every root object not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string scene_name;
        public string name { get { return scene_name; } }
        public bool isLoaded { get { return scene_name != null; } }
        public GameObject[] GetRootGameObjects()
        {
            return Engine.roots().Where(g => !g.dont_destroy_on_load).ToArray();
        }
    }

    public static class SceneManager
    {
        class Load { public string name; public AsyncOperation operation; }

        static Scene active = new Scene { scene_name = "" };
        static readonly List<Load> loads = new List<Load>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { loads.Add(new Load { name = sceneName }); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Load load = new Load { name = sceneName, operation = new AsyncOperation() };
            loads.Add(load);
            return load.operation;
        }

        // Each frame: an async load moves its progress up to 0.9, then waits for
        // allowSceneActivation; a plain load happens at the next frame.
        internal static void update()
        {
            foreach (Load load in loads.ToList())
            {
                AsyncOperation op = load.operation;
                if (op != null)
                {
                    if (op.load_progress < 0.9f) { op.load_progress = Math.Min(0.9f, op.load_progress + 0.3f); continue; }
                    if (!op.allowSceneActivation) continue;
                }
                loads.Remove(load);
                activate(load.name);
                if (op != null) op.done = true;
            }
        }

        static void activate(string name)
        {
            Engine.unloadScene();
            active = new Scene { scene_name = name };
            // A script's exception is logged and the load goes on, as in the engine.
            if (Engine.scene_builders.TryGetValue(name, out Action build)) Engine.run(build);
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                    Engine.run(() => handler(active, LoadSceneMode.Single));
        }

        internal static void reset()
        {
            active = new Scene { scene_name = "" };
            loads.Clear();
            sceneLoaded = null;
        }
    }
}
