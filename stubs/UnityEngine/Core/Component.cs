// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject;
// a Behaviour can be enabled/disabled. Engine components (E2) override the internal Engine* hooks.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledCalled;

        internal override string GetName() { return go != null ? go.name : base.GetName(); }
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.tr; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        // Host hooks for engine components (all run inside the host's try/catch):
        internal virtual void EngineAwake() { }     // first activation (or AddComponent on an active object)
        internal virtual void EngineOnEnable() { }  // becomes active and enabled (after EngineAwake)
        internal virtual void EngineOnDisable() { } // stops being active and enabled (also before destroy)
        internal virtual void EngineOnDestroy() { } // destroyed at the end of a frame (only if awoken)
        internal virtual void EngineUpdate() { }    // frame step 5, on active (and enabled) components
        internal virtual bool IsEnabled { get { return true; } }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal override bool IsEnabled { get { return enabledFlag; } }
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Lifecycle.EnabledChanged(this);
            }
        }
    }
}
