// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject;
// a Behaviour can be enabled/disabled. Engine components (E2) override the internal Engine* hooks.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledCalled;

        // Every component is attached to its object as soon as it is made.
        internal override string GetName() { return go.name; }
        internal override void SetName(string value) { go.name = value; }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public string tag { get { return go.tag; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        // Host hooks for engine components (all run inside the host's try/catch):
        internal virtual void EngineOnEnable() { }  // becomes active and enabled (after Awake)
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
