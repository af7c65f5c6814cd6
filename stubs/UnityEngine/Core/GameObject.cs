// Stand-in for Unity's UnityEngine.GameObject: a named object holding components, with a Transform,
// an active flag (activation runs Awake/OnEnable, deactivation OnDisable), a tag and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal bool isAsset;                       // prefab asset: in no scene, never updated
        internal SceneManagement.SceneData sceneData; // meaningful on root objects
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, !Array.Exists(components, t => t == typeof(RectTransform)))
        {
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool plainTransform, bool withTransform = true)
        {
            this.name = name;
            if (withTransform) Attach(plainTransform ? new Transform() : new RectTransform());
            Host.Register(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { tr = t; components.Insert(0, c); }
            else components.Add(c);
        }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { return activeFlag && (tr == null || tr.par == null || tr.par.go.activeInHierarchy); }
        }
        internal bool Live { get { return !isAsset && !destroyed; } }
        internal SceneManagement.SceneData SceneOf() { return tr.root.go.sceneData; }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            Lifecycle.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        // Never called for a Transform type: an object gets its Transform or RectTransform when made.
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Live && !Host.Building && activeInHierarchy) Lifecycle.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // Calls methodName (public or private, with 0 or 1 parameter) on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour mb)) continue;
                var m = Lifecycle.FindMessage(c.GetType(), methodName, value);
                if (m == null) continue;
                var ps = m.GetParameters();
                Lifecycle.Call(() => m.Invoke(mb, ps.Length == 0 ? null : new[] { value }));
            }
        }
    }
}
