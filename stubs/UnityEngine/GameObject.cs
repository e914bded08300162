// Part of the plain stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObjectRaw = this });
            EngineHost.liveObjects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy { get { for (var t = transform; !(t is null); t = t.parentRaw) if (!t.gameObjectRaw._activeSelf) return false; return true; } }
        /// <summary>
        /// Only the flag changes, and no Awake, OnEnable or OnDisable is sent, unlike Unity's
        /// SetActive.
        /// </summary>
        public void SetActive(bool value) => _activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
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

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && c) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && c) return c; return null; }
        public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        /// <summary>
        /// With includeInactive false, components on this object are still returned when it is
        /// inactive, unlike Unity, which returns a component only from an active object.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var c in Walk(includeInactive)) if (c is T t) return t; return default; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).OfType<T>().ToArray();
        /// <summary>
        /// Inactive parents are searched too, unlike Unity's GetComponentInParent, which skips them
        /// by default.
        /// </summary>
        public T GetComponentInParent<T>() { for (var t = transform; !(t is null); t = t.parentRaw) { var c = t.gameObjectRaw.GetComponent<T>(); if (c != null) return c; } return default; }
        // Depth-first; descendants whose activeSelf is false are skipped unless includeInactive (this object is always searched).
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
    }

    public class Component : Object
    {
        internal GameObject gameObjectRaw;
        public GameObject gameObject => gameObjectRaw;
        public Transform transform => gameObjectRaw?.transform;
        public T GetComponent<T>() => gameObjectRaw.GetComponent<T>();
        public T[] GetComponents<T>() => gameObjectRaw.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObjectRaw.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRaw.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectRaw.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRaw.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectRaw.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isActiveAndEnabled => m_Enabled && !(gameObjectRaw is null) && gameObjectRaw.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }
}
