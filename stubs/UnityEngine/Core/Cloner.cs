// Stand-in engine internals for Unity's Object.Instantiate: clones a GameObject hierarchy with its
// components. Engine (stub) types copy all their fields, game types their serialized fields; references
// into the cloned hierarchy are remapped, also inside lists, arrays and [Serializable] plain objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject hierarchy the way Object.Instantiate does: CreateTree builds empty twins
    /// and records each original-to-copy pair in map, then CopyFields fills every component so
    /// references into the tree point at the copies. Only a GameObject is accepted, so passing a
    /// component fails the cast, while Unity clones that component's object and returns the
    /// matching copied component.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly StubAssembly = typeof(Object).Assembly;

        // The game instantiates GameObjects only (prefabs and objects of its scenes).
        internal static Object Instantiate(Object original, Transform parent)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var rootClone = CreateTree(srcGo, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            rootClone.name = srcGo.name + "(Clone)";
            var tr = rootClone.tr;
            if (parent != null)
            {
                tr.par = parent;
                parent.kids.Add(tr);
            }
            else { tr.lp = srcGo.tr.position; tr.lr = srcGo.tr.rotation; }
            if (rootClone.Live && !Host.Building && rootClone.activeInHierarchy) Lifecycle.Activate(rootClone);
            return rootClone;
        }

        // Objects and empty components (constructors run, no lifecycle), children in order.
        static GameObject CreateTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true, false) { activeFlag = src.activeFlag, tag = src.tag };
            map[src] = go;
            foreach (var c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.tr.kids)
            {
                var k = CreateTree(child.go, map);
                k.tr.par = go.tr;
                go.tr.kids.Add(k.tr);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabledFlag = b.enabledFlag;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                CopyDeclared(t, src, dst, map);
        }

        static void CopyDeclared(Type t, object src, object dst, Dictionary<object, object> map)
        {
            bool stub = t.Assembly == StubAssembly;
            foreach (var f in t.GetFields(Fields))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute)) || (!stub && !IsSerialized(f))) continue;
                f.SetValue(dst, Clone(f.GetValue(src), map));
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.Assembly == StubAssembly || (t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t));
        }

        static bool IsSystem(Type t)
        {
            var n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft");
        }

        static object Clone(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && !HasReferences(t))) return v;
            // A plain object reached twice maps to its one copy, so shared references stay shared
            // in the clone; Unity serializes such [Serializable] objects by value, so two fields
            // that share one instance get separate copies.
            if (!t.IsValueType && map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = arr;
                for (int i = 0; i < a.Length; i++) arr.SetValue(Clone(a.GetValue(i), map), i);
                return arr;
            }
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (var part in d.GetInvocationList())
                    result = Delegate.Combine(result, part.Target is Object to && map.TryGetValue(to, out var nt)
                        ? Delegate.CreateDelegate(t, nt, part.Method) : part);
                return result;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var copy = Activator.CreateInstance(t);
                map[v] = copy;
                if (copy is IList list) foreach (var e in (IList)v) list.Add(Clone(e, map));
                else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)copy)[Clone(e.Key, map)] = Clone(e.Value, map);
                return copy;
            }
            bool stub = t.Assembly == StubAssembly;
            if (!stub && !(t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t))) return v; // shared as is
            object clone = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            if (!t.IsValueType) map[v] = clone;
            for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                CopyDeclared(bt, v, clone, map);
            return clone;
        }

        static readonly Dictionary<Type, bool> refCache = new Dictionary<Type, bool>();
        static bool HasReferences(Type t)
        {
            if (refCache.TryGetValue(t, out var r)) return r;
            refCache[t] = false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || HasReferences(f.FieldType))) r = true;
            return refCache[t] = r;
        }
    }
}
