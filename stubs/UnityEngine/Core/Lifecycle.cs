// Stand-in engine internals (no Unity counterpart as such): finds and calls MonoBehaviour messages
// (Awake, OnEnable, Start, ...) by reflection, runs activation/deactivation of hierarchies and catches
// every callback's exception (logged with Debug.LogException, the frame goes on).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // A method of that name with no parameter (or exactly one parameter when oneParam).
        internal static MethodInfo Find(Type type, string name, bool oneParam = false)
        {
            var key = (type, oneParam ? name + "/1" : name);
            if (cache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == (oneParam ? 1 : 0) && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        // SendMessage lookup: a one-parameter method accepting the value, else a parameterless one.
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            var m = Find(type, name, true);
            if (m != null)
            {
                var pt = m.GetParameters()[0].ParameterType;
                if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value)) return m;
            }
            return Find(type, name);
        }

        internal static void Call(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Message(Component c, string name, object arg = null, bool oneParam = false)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            var m = Find(c.GetType(), name, oneParam);
            if (m == null) return;
            // The method's return value is dropped, so a Start declared as an IEnumerator runs
            // none of its body here, unlike Unity, which starts such a Start as a coroutine.
            Call(() => m.Invoke(mb, oneParam ? new[] { arg } : null));
        }

        // Awake (once) then OnEnable; for a component of a live object active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Message(c, "Awake");
            }
            if (!c.destroyed && c.IsEnabled && !c.enabledCalled && c.go.activeInHierarchy && !c.go.destroyed)
            {
                c.enabledCalled = true;
                Call(c.EngineOnEnable);
                Message(c, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Message(c, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || !go.Live || Host.Building) return;
            if (now) Activate(go); else Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (var child in go.tr.kids.ToArray())
                if (child.go.activeFlag && go.activeInHierarchy) Activate(child.go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Sleep(c);
                if (c is MonoBehaviour mb) Host.StopCoroutines(mb);
            }
            foreach (var child in go.tr.kids.ToArray())
                if (child.go.activeFlag) Deactivate(child.go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.Live || Host.Building || !b.awoken || !b.go.activeInHierarchy) return;
            if (b.enabledFlag) Wake(b); else Sleep(b);
        }

        // Destruction at the end of the frame: OnDisable then OnDestroy (only if awoken).
        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.tr.par != null) go.tr.par.kids.Remove(go.tr);
                DestroyTree(go);
            }
            else if (o is Component c)
            {
                Sleep(c);
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour mb) Host.ForgetBehaviour(mb);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.activeInHierarchy && go.Live) Deactivate(go);
            foreach (var c in go.components.ToArray())
            {
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                if (c is MonoBehaviour mb) Host.ForgetBehaviour(mb);
            }
            go.destroyed = true;
            Host.Unregister(go);
            foreach (var child in go.tr.kids.ToArray()) DestroyTree(child.go);
        }
    }
}
