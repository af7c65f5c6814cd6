// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and
// UnityEngine.AsyncOperation: scenes are built by builders registered with Host.RegisterScene; loads
// and unloads take effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
        public bool hidden; // the DontDestroyOnLoad scene and the untitled scene used before any load
    }

    public struct Scene
    {
        internal SceneData data;
        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> scenes = new List<SceneData>(); // loaded or being loaded
        internal static SceneData active, dontDestroy;
        static readonly List<Action> pending = new List<Action>();

        internal static void Reset() { scenes.Clear(); pending.Clear(); active = dontDestroy = null; }

        // The scene new objects go to: the active scene (an untitled one if nothing was loaded yet).
        internal static SceneData ActiveForNew()
        {
            if (active == null) { active = new SceneData { name = "Untitled", loaded = true, hidden = true }; scenes.Add(active); }
            return active;
        }

        internal static SceneData DontDestroyScene()
        {
            return dontDestroy ?? (dontDestroy = new SceneData { name = "DontDestroyOnLoad", loaded = true, hidden = true });
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var scene = new SceneData { name = sceneName };
            scenes.Add(scene);
            pending.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var other in scenes.ToArray())
                        if (other != scene && other.loaded) Unload(other);
                Host.BuildScene(scene, () =>
                {
                    if (mode == LoadSceneMode.Single || active == null || active.hidden || !active.loaded) active = scene;
                });
            });
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in scenes)
                if (!s.hidden && s.name == name) return new Scene { data = s };
            return default(Scene);
        }

        public static Scene GetActiveScene() { return new Scene { data = active }; }

        // The game names loaded scenes only.
        public static bool SetActiveScene(Scene scene)
        {
            active = scene.data;
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var s = GetSceneByName(sceneName).data;
            pending.Add(() => Unload(s));
            return new AsyncOperation();
        }

        static void Unload(SceneData s)
        {
            if (!scenes.Contains(s)) return;
            foreach (var go in Host.LiveObjects())
                if (go.tr.par == null && go.sceneData == s) Lifecycle.DestroyNow(go);
            s.loaded = false;
            scenes.Remove(s);
            if (active == s)
            {
                active = null;
                foreach (var other in scenes) if (other.loaded && !other.hidden) { active = other; break; }
            }
        }

        // Frame step 7: loads and unloads requested before now, in order (requests made by the
        // Awake/OnEnable/OnDestroy calls they cause wait for the next frame).
        internal static void ProcessPending()
        {
            var due = pending.ToArray();
            pending.Clear();
            foreach (var op in due) Lifecycle.Call(op);
        }
    }
}
