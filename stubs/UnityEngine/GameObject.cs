// Part of the plain stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = components != null && components.Any(c => c == typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObjectRaw = this;
            this.components.Add(t);
            EngineHost.liveObjects.Add(this);
            if (components != null) foreach (var c in components) AddComponent(c);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy { get { for (var t = transform; !(t is null); t = t.parentRaw) if (!t.gameObjectRaw._activeSelf) return false; return true; } }
        public bool isStatic { get; set; }
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineHost.RefreshEnabled(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && req != type && GetComponent(req) is null) AddComponent(req);
            var c = AttachNew(type);
            EngineHost.Awaken(c);
            return c;
        }
        internal Component AttachNew(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRaw = this;
            components.Add(c);
            EngineHost.Register(c);
            return c;
        }
        Transform ReplaceTransform(Type type)
        {
            var old = transform;
            if (type.IsInstanceOfType(old)) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.gameObjectRaw = this;
            t.CopyFrom(old);
            components[0] = t;
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && c) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && c) return c; return null; }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(c => c && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var c in Walk(includeInactive)) if (c is T t) return t; return default; }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Walk(includeInactive).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).OfType<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Walk(includeInactive).Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInParent<T>() { for (var t = transform; !(t is null); t = t.parentRaw) { var c = t.gameObjectRaw.GetComponent<T>(); if (c != null) return c; } return default; }
        public Component GetComponentInParent(Type type) { for (var t = transform; !(t is null); t = t.parentRaw) { var c = t.gameObjectRaw.GetComponent(type); if (!(c is null)) return c; } return null; }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            for (var t = transform; !(t is null); t = t.parentRaw) if (includeInactive || t.gameObjectRaw.activeSelf) r.AddRange(t.gameObjectRaw.GetComponents<T>());
            return r.ToArray();
        }
        // Depth-first over this object and its descendants; when includeInactive is false, descendants whose activeSelf is false are skipped (the starting object itself is always searched).
        IEnumerable<Component> Walk(bool includeInactive)
        {
            var stack = new Stack<GameObject>(); stack.Push(this);
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                foreach (var c in g.components.ToArray()) if (c) yield return c;
                var ch = g.transform.children;
                for (int i = ch.Count - 1; i >= 0; i--) if (ch[i] && (includeInactive || ch[i].gameObjectRaw.activeSelf)) stack.Push(ch[i].gameObjectRaw);
            }
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in components.ToArray()) if (c is MonoBehaviour mb && mb) Messages.CallWithArg(mb, methodName, value);
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in Walk(true).ToArray()) if (c is MonoBehaviour mb && mb) Messages.CallWithArg(mb, methodName, parameter);
        }

        public static GameObject Find(string name) => EngineHost.liveObjects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.liveObjects.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.liveObjects.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject gameObjectRaw;
        public GameObject gameObject => gameObjectRaw;
        public Transform transform => gameObjectRaw?.transform;
        public string tag { get => gameObjectRaw.tag; set => gameObjectRaw.tag = value; }
        public bool CompareTag(string t) => gameObjectRaw.tag == t;
        public T GetComponent<T>() => gameObjectRaw.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectRaw.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObjectRaw.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObjectRaw.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObjectRaw.GetComponents(results);
        public Component[] GetComponents(Type type) => gameObjectRaw.GetComponents(type);
        public T GetComponentInChildren<T>() => gameObjectRaw.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRaw.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObjectRaw.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectRaw.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRaw.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObjectRaw.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => gameObjectRaw.GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectRaw.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => gameObjectRaw.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => gameObjectRaw.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectRaw.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectRaw.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectRaw.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) EngineHost.RefreshEnabled(mb); }
        }
        public bool isActiveAndEnabled => m_Enabled && !(gameObjectRaw is null) && gameObjectRaw.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabledState;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; } = true;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.root == routine) StopCoroutine(c); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) StopCoroutine(c); }

        public void Invoke(string methodName, float time) => StartCoroutine(InvokeRoutine(methodName, time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(InvokeRoutine(methodName, time, repeatRate));
        public void CancelInvoke() { foreach (var c in coroutines.ToArray()) if (c.invokeName != null) StopCoroutine(c); }
        public void CancelInvoke(string methodName) { foreach (var c in coroutines.ToArray()) if (c.invokeName == methodName) StopCoroutine(c); }
        public bool IsInvoking(string methodName) => coroutines.Any(c => c.invokeName == methodName);
        IEnumerator InvokeRoutine(string name, float time, float repeat)
        {
            coroutines[coroutines.Count - 1].invokeName = name;
            if (time > 0f) yield return new WaitForSeconds(time);
            while (true)
            {
                Messages.Call(this, name);
                if (repeat < 0f) yield break;
                yield return new WaitForSeconds(repeat);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> p; public WaitUntil(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => !p(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> p; public WaitWhile(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => p(); }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction { readonly float until; public WaitForSecondsRealtime(float time) { until = Time.time + time; } public override bool keepWaiting => Time.time < until - 1e-5f; }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal string invokeName;
        object waitingOn;
        float resumeAt;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal bool Ready()
        {
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeAt - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                default: return true;
            }
        }
        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator e && !(cur is CustomYieldInstruction)) { stack.Push(e); continue; }
                waitingOn = cur;
                if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
