// Part of the plain stand-in for the Unity engine: AssetBundle, reading the mod's plain-text placeholder bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        public static AssetBundle LoadFromStream(Stream stream) { using (var r = new StreamReader(stream)) return Parse(r.ReadToEnd(), "bundle"); }

        static AssetBundle Parse(string text, string bundleName)
        {
            var bundle = new AssetBundle { name = bundleName };
            var stack = new List<GameObject>(); // open GameObjects by level
            var pending = new List<KeyValuePair<GameObject, string[]>>();
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                var trimmed = raw.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                int indent = raw.Length - raw.TrimStart(' ', '\t').Length;
                int level = indent / 2;
                if (level == 0)
                {
                    stack.Clear();
                    int sp = trimmed.IndexOfAny(new[] { ' ', '\t' });
                    string typeName = sp < 0 ? trimmed : trimmed.Substring(0, sp);
                    string rest = sp < 0 ? "" : trimmed.Substring(sp + 1).Trim();
                    if (typeName == "GameObject")
                    {
                        var (n, comps) = Split(rest);
                        var go = new GameObject(n);
                        go.transform.SetParent(EngineHost.PrefabHolder, false);
                        stack.Add(go);
                        pending.Add(new KeyValuePair<GameObject, string[]>(go, comps));
                        bundle.assets.Add(new KeyValuePair<string, Object>(n, go));
                        continue;
                    }
                    var t = ResolveType(typeName);
                    if (t == null || !typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t)) { Debug.LogWarning("AssetBundle: unknown asset type '" + typeName + "'"); continue; }
                    var asset = (Object)Activator.CreateInstance(t, true);
                    asset.name = rest;
                    bundle.assets.Add(new KeyValuePair<string, Object>(rest, asset));
                }
                else
                {
                    if (stack.Count < level) { Debug.LogWarning("AssetBundle: child line without a parent: " + trimmed); continue; }
                    var (n, comps) = Split(trimmed);
                    var go = new GameObject(n);
                    go.transform.SetParent(stack[level - 1].transform, false);
                    if (stack.Count > level) stack.RemoveRange(level, stack.Count - level);
                    stack.Add(go);
                    pending.Add(new KeyValuePair<GameObject, string[]>(go, comps));
                }
            }
            foreach (var p in pending)
                foreach (var cn in p.Value)
                {
                    var t = ResolveType(cn);
                    if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogWarning("AssetBundle: unknown component type '" + cn + "'"); continue; }
                    p.Key.AddComponent(t);
                }
            // A ChildLocator names each child listed under its object in the bundle.
            foreach (var locator in pending.Select(p => p.Key.GetComponent<RoR2.ChildLocator>()).Where(l => l))
                locator.transformPairs = locator.GetComponentsInChildren<Transform>(true).Where(t => t != locator.transform)
                    .Select(t => new RoR2.ChildLocator.NameTransformPair { name = t.name, transform = t }).ToArray();
            return bundle;
        }

        static (string, string[]) Split(string s)
        {
            int c = s.IndexOf(':');
            if (c < 0) return (s.Trim(), new string[0]);
            return (s.Substring(0, c).Trim(), s.Substring(c + 1).Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray());
        }

        internal static Type ResolveType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
                catch { return new Type[0]; }
            }).Where(x => typeof(Object).IsAssignableFrom(x)).ToList(); // only the copies this stand-in was loaded with
            t = types.FirstOrDefault(x => x.FullName == name);
            if (t == null)
            {
                var byName = types.Where(x => x.Name == name).ToList();
                t = byName.FirstOrDefault(x => x.Assembly == typeof(Object).Assembly && (x.Namespace ?? "").StartsWith("UnityEngine"))
                    ?? byName.FirstOrDefault(x => x.Assembly == typeof(Object).Assembly)
                    ?? byName.FirstOrDefault();
            }
            if (t != null) typeCache[name] = t;
            return t;
        }

        static bool NameMatches(string assetName, string query)
        {
            if (string.Equals(assetName, query, StringComparison.OrdinalIgnoreCase)) return true;
            return query.IndexOfAny(new[] { '/', '.' }) >= 0 && string.Equals(assetName, Path.GetFileNameWithoutExtension(query), StringComparison.OrdinalIgnoreCase);
        }

        static Object AsType(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            // A null name gives null here, unlike Unity, which throws.
            if (name == null) return null;
            foreach (var exact in new[] { true, false })
                foreach (var kv in assets)
                {
                    if (exact ? kv.Key != name : !NameMatches(kv.Key, name)) continue;
                    var r = AsType(kv.Value, type);
                    if (r) return r;
                }
            return null;
        }
    }
}
