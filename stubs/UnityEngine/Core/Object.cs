// Stand-in for Unity's UnityEngine.Object: base of engine objects (name, Instantiate, Destroy at the
// end of the frame, DontDestroyOnLoad, FindObject(s)OfType) with Unity's "fake null" for destroyed objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        /// <summary>
        /// This base getter and setter do not check destroyed, so the name of a destroyed object
        /// can still be read and set, unlike Unity, which throws MissingReferenceException.
        /// </summary>
        internal virtual string GetName() { return objName; }
        internal virtual void SetName(string value) { objName = value; }
        public string name { get { return GetName(); } set { SetName(value); } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        { return (T)Cloner.Instantiate(original, parent); }

        // Marks the object for destruction at the end of the frame.
        public static void Destroy(Object obj) { Host.ScheduleDestroy(obj); }

        // Moves the root of the object's hierarchy into the scene that survives scene loads.
        public static void DontDestroyOnLoad(Object target) { Host.MoveToDontDestroy(target); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Find(type, false)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Find(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        { return new List<Object>(Find(type, includeInactive)).ToArray(); }

        static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var go in Host.LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
