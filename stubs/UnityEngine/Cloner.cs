// Part of the plain stand-in for the Unity engine: Object.Instantiate (hierarchy cloning with reference re-pointing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CopyFields(original, copy, m, m);
                copy.name = original.name + "(Clone)";
                Messages.Call(copy, "Awake");
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = Build(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            var rt = root.transform;
            // When a parent is given, pos and rot are ignored and the clone keeps the source's
            // local placement, unlike Unity, whose Instantiate with position, rotation and parent
            // puts the clone at that world position and rotation.
            if (parent != null) rt.SetParent(parent, false);
            else if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (!(srcGo.transform.parentRaw is null))
            {
                // a child cloned to the root keeps its world placement, as in Unity
                rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; rt.localScale = srcGo.transform.lossyScale;
            }
            var visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, visited);
            // Awake is sent here even to components of an inactive clone, and OnEnable is never
            // sent, unlike Unity, which calls Awake and OnEnable only once the object is active.
            foreach (var p in pairs) if (p.Value && p.Value.gameObject) EngineHost.Awaken(p.Value);
            if (original is Component oc) return (Object)map[oc];
            return root;
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            var st = src.transform;
            go.transform.CopyLocal(st);
            map[st] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(st, go.transform));
            foreach (var c in src.components)
            {
                if (c is Transform || !c) continue;
                var nc = go.AttachNew(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var ch in st.children)
            {
                var cg = Build(ch.gameObjectRaw, map, pairs);
                cg.transform.parentRaw = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Transform) || t == typeof(MonoBehaviour)) continue;
                foreach (var fi in t.GetFields(Inst))
                {
                    if (fi.IsInitOnly || fi.IsLiteral || fi.IsNotSerialized) continue;
                    if (typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                    if (!fi.IsPublic && !fi.IsDefined(typeof(SerializeField), true)) continue;
                    list.Add(fi);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, Dictionary<object, object> visited)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var nv = CopyValue(f.GetValue(src), map, visited);
                if (!ReferenceEquals(nv, Skip)) f.SetValue(dst, nv);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, Dictionary<object, object> visited)
        {
            if (v is null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var c) ? c : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate) return Skip;
            if (t.IsValueType)
            {
                if (t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly && !HasRefs(t)) return v;
                object box = v; // already a boxed copy
                CopyFields(v, box, map, visited);
                return box;
            }
            // Two fields that point at the same plain serializable object end up sharing one copy
            // in the clone, unlike Unity's serializer, which gives each field its own copy.
            if (visited.TryGetValue(v, out var seen)) return seen;
            if (t.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                visited[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = a.GetValue(i); var ne = CopyValue(e, map, visited); na.SetValue(ReferenceEquals(ne, Skip) ? e : ne, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                visited[v] = nl;
                foreach (var e in (IList)v) { var ne = CopyValue(e, map, visited); nl.Add(ReferenceEquals(ne, Skip) ? e : ne); }
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !(v is IDictionary))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
                visited[v] = n;
                CopyFields(v, n, map, visited);
                return n;
            }
            return Skip; // not serialized by Unity: the clone keeps its own initial value
        }

        static bool HasRefs(Type t)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && !(f.FieldType.IsValueType && HasRefs(f.FieldType))) return true;
            return false;
        }

        sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
        }
    }
}
