// Part of the plain stand-in for the Unity engine: Object, Instantiate/Destroy and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string _name = "";

        public string name
        {
            get => this is Component c && !(c.gameObjectRaw is null) ? c.gameObjectRaw.name : _name;
            set { if (this is Component c && !(c.gameObjectRaw is null)) c.gameObjectRaw.name = value; else _name = value; }
        }
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;
        public override string ToString() => this ? $"{name} ({GetType().FullName})" : "null";

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);

        /// <summary>The object goes at the end of the current step (or of the next one, when called between steps).</summary>
        public static void Destroy(Object obj) { if (obj) EngineHost.ScheduleDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) EngineHost.DestroyNow(obj); }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var go in EngineHost.liveObjects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (var c in go.components) if (c && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // Only Awake is sent here, while Unity also calls OnEnable on a new ScriptableObject.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Call(so, "Awake");
            return so;
        }
    }
}
