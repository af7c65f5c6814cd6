// Stand-in-only driver (no Unity counterpart): plays the engine host's part. The example and the tests
// register scene and prefab builders, boot the first scene and run frames of simulated time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        internal class PendingInvoke { public MonoBehaviour target; public MethodInfo method; public double at; }

        static readonly List<GameObject> objects = new List<GameObject>(); // live objects in creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Object> destroys = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static SceneData buildingScene;
        static int prefabDepth;

        public static int ErrorCount { get { return Debug.errors; } }
        public static bool QuitRequested { get; internal set; }
        public static List<string> GuiLabels { get; } = new List<string>();
        internal static bool Building { get { return buildingScene != null || prefabDepth > 0; } }

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.tr.par == null) Lifecycle.DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            sceneBuilders.Clear(); prefabBuilders.Clear();
            buildingScene = null; prefabDepth = 0;
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
            Input.EndFrame();
            GuiLabels.Clear();
            Debug.errors = 0;
            QuitRequested = false;
        }

        public static void Boot(string firstScene) { SceneManager.LoadScene(firstScene); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) { RunFrames(Mathf.RoundToInt(seconds * 50f)); }

        public static void Frame()
        {
            // Frame itself sends no FixedUpdate or LateUpdate message, unlike Unity, which calls
            // FixedUpdate on enabled behaviours at each physics step and LateUpdate after every
            // Update of the frame.
            Time.Advance();
            // 2. physics; 3. Start then Update; 4. coroutines, Invoke; 5. engine components; 6. OnGUI;
            // 7. scene loads/unloads, Destroy; 8. this frame's input cleared
            if (Time.deltaTime > 0f) Lifecycle.Call(() => Physics.Simulate(Time.deltaTime));

            RunStarts();
            foreach (var c in AllComponents())
                if (c.started && Runs(c)) Lifecycle.Message(c, "Update");

            RunCoroutines();
            RunInvokes();

            foreach (var c in AllComponents())
                if (c.awoken && !c.destroyed && c.IsEnabled && c.go.activeInHierarchy && !c.go.destroyed) Lifecycle.Call(c.EngineUpdate);

            GuiLabels.Clear();
            // OnGUI runs once per frame here, unlike Unity, which calls it once per GUI event, so
            // at least twice a frame (for layout and for repaint).
            foreach (var c in AllComponents())
                if (c.started && Runs(c)) Lifecycle.Message(c, "OnGUI");

            SceneManager.ProcessPending();
            RunDestroys();
            Input.EndFrame();
        }

        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
        public static void PressKey(KeyCode key) { Input.keys.Add(key); }
        public static void SendFocus(bool focus)
        {
            foreach (var c in AllComponents()) if (c.awoken && Runs(c)) Lifecycle.Message(c, "OnApplicationFocus", focus, true);
        }
        public static void SendQuit()
        {
            foreach (var c in AllComponents()) if (c.awoken && Runs(c)) Lifecycle.Message(c, "OnApplicationQuit");
            PlayerPrefs.SaveIfLoaded(); // Unity writes the preferences on quit
        }

        // An enabled MonoBehaviour of a live object active in the hierarchy.
        static bool Runs(Component c)
        {
            return c is MonoBehaviour mb && !mb.destroyed && mb.enabledFlag && !mb.go.destroyed && mb.go.activeInHierarchy;
        }

        static List<Component> AllComponents()
        {
            var all = new List<Component>();
            foreach (var go in objects.ToArray()) all.AddRange(go.components);
            return all;
        }

        // Start before the first Update; also for behaviours created by other Starts in this frame.
        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (var c in AllComponents())
                    if (!c.started && c.awoken && Runs(c)) { c.started = true; any = true; Lifecycle.Message(c, "Start"); }
                if (!any) break;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.lastStepFrame != Time.frameCount && co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (Time.timeD + 1e-5 < inv.at || !invokes.Remove(inv) || inv.target.destroyed) continue;
                Lifecycle.Call(() => inv.method.Invoke(inv.target, null));
            }
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 10 && destroys.Count > 0; round++)
            {
                var due = destroys.ToArray();
                destroys.Clear();
                foreach (var d in due) Lifecycle.DestroyNow(d);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines) if (co.owner == mb) co.done = true;
        }

        internal static void ForgetBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            invokes.RemoveAll(i => i.target == mb);
        }

        internal static void ScheduleDestroy(Object obj) { destroys.Add(obj); }   // DestroyNow skips null and destroyed

        // Called on root GameObjects only.
        internal static void MoveToDontDestroy(Object target)
        {
            ((GameObject)target).sceneData = SceneManager.DontDestroyScene();
        }

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0) { go.isAsset = true; return; }
            go.sceneData = buildingScene ?? SceneManager.ActiveForNew();
            objects.Add(go);
        }

        internal static void Unregister(GameObject go) { objects.Remove(go); }
        internal static List<GameObject> LiveObjects() { return new List<GameObject>(objects); }

        internal static GameObject BuildPrefab(string path)
        {
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            prefabDepth++;
            try { return build(); }
            finally { prefabDepth--; }
        }

        // Builds the scene with no lifecycle calls, then Awake/OnEnable on its active objects in creation order.
        internal static void BuildScene(SceneData scene, Action onBuilt)
        {
            var outer = buildingScene;
            buildingScene = scene;
            try { sceneBuilders[scene.name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { buildingScene = outer; }
            scene.loaded = true;
            onBuilt();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.SceneOf() == scene && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (!c.destroyed && go.activeInHierarchy) Lifecycle.Wake(c);
        }
    }
}
