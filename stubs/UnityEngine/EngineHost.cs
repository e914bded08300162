// Part of the plain stand-in for the Unity engine: the frame loop (EngineHost), message dispatch and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> liveObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<SphereCollider, HashSet<Collider>> triggerInside = new Dictionary<SphereCollider, HashSet<Collider>>();
        static GameObject prefabHolder;

        public static Transform PrefabHolder
        {
            get
            {
                if (!prefabHolder) { prefabHolder = new GameObject("PrefabHolder"); prefabHolder.SetActive(false); }
                return prefabHolder.transform;
            }
        }

        public static void Step()
        {
            // As in Unity, behaviours added during a Start are started in the same frame.
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in behaviours.ToArray())
                    if (b && !b.started && b.isActiveAndEnabled)
                    {
                        any = b.started = true;
                        Messages.Call(b, "Start");
                    }
            }
            // Triggers are checked before FixedUpdate, and FixedUpdate runs once per Step whatever
            // the elapsed time; in Unity, trigger messages follow the physics step after
            // FixedUpdate, which may run zero or several times a frame.
            CheckTriggers();
            Phase("FixedUpdate");
            Phase("Update");
            Phase("LateUpdate");
            Time.Advance();
            Input.EndFrame();
            while (pendingDestroys.Count > 0)
            {
                var due = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (var o in due) DestroyNow(o);
            }
        }

        static void Phase(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b && b.isActiveAndEnabled) Messages.Call(b, message);
        }

        /// <summary>
        /// Only enabled SphereCollider triggers are tested, each against the other colliders'
        /// transform positions rather than their shapes, with no Rigidbody needed and colliders
        /// under the same root skipped; Unity tests real collider volumes.
        /// </summary>
        static void CheckTriggers()
        {
            var cols = colliders.ToArray();
            foreach (var key in triggerInside.Keys.ToArray()) if (!key || !key.isTrigger || !key.enabled || !key.gameObject.activeInHierarchy) triggerInside.Remove(key);
            foreach (var c in cols)
            {
                if (!(c is SphereCollider trig) || !trig || !trig.isTrigger || !trig.enabled || !trig.gameObject.activeInHierarchy) continue;
                var s = trig.transform.lossyScale;
                float r = trig.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                var center = trig.transform.TransformPoint(trig.center);
                var root = trig.transform.root;
                if (!triggerInside.TryGetValue(trig, out var inside)) triggerInside[trig] = inside = new HashSet<Collider>();
                var now = new HashSet<Collider>();
                foreach (var o in cols)
                {
                    if (ReferenceEquals(o, trig) || !o || !o.enabled || !o.gameObject.activeInHierarchy || ReferenceEquals(o.gameObject, trig.gameObject)) continue;
                    if (ReferenceEquals(o.transform.root, root)) continue;
                    if ((o.transform.position - center).sqrMagnitude <= r * r) now.Add(o);
                }
                inside.IntersectWith(now);
                foreach (var o in now)
                {
                    if (inside.Contains(o)) continue;
                    inside.Add(o);
                    if (!trig || !o) continue;
                    var targets = trig.gameObject.GetComponents<MonoBehaviour>().ToList();
                    if (trig.gameObject.GetComponent<Rigidbody>() is null)
                    {
                        for (var t = trig.transform.parent; !(t is null); t = t.parent)
                            if (t.gameObject.GetComponent<Rigidbody>() != null) { targets.AddRange(t.gameObject.GetComponents<MonoBehaviour>()); break; }
                    }
                    // Only the trigger's side gets OnTriggerEnter, and OnTriggerStay and
                    // OnTriggerExit are never sent, unlike Unity, which notifies both colliders.
                    foreach (var b in targets) if (b) Messages.Call(b, "OnTriggerEnter", o);
                }
            }
        }

        internal static IEnumerable<T> AllComponents<T>()
        {
            foreach (var go in liveObjects.ToArray()) if (go) foreach (var c in go.components.ToArray()) if (c is T t && c) yield return t;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Messages.Call(mb, "Awake");
        }

        internal static void ScheduleDestroy(Object obj) => pendingDestroys.Add(obj);

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && mb && mb.awoken) Messages.Call(mb, "OnDestroy");
                go.transform.parentRaw?.children.Remove(go.transform);
                go.transform.parentRaw = null;
                foreach (var g in all)
                {
                    foreach (var c in g.components) Unregister(c);
                    g.destroyed = true;
                    liveObjects.Remove(g);
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                if (comp is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnDestroy");
                comp.gameObject?.components.Remove(comp);
                Unregister(comp);
            }
            else obj.destroyed = true;
        }

        static void Unregister(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
            if (c is Collider col) { colliders.Remove(col); if (col is SphereCollider sc) triggerInside.Remove(sc); }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go.transform.children) Collect(ch.gameObjectRaw, all);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            cache[key] = m;
            return m;
        }

        internal static object Call(object target, string name) => Invoke(Find(target.GetType(), name, 0), target, null);

        internal static object Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1);
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) return Invoke(m, target, new[] { arg });
            return Invoke(Find(target.GetType(), name, 0), target, null);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
