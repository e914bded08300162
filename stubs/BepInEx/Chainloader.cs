// Part of the plain stand-in for BepInEx (the mod loader): the loader that finds and creates plug-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx.Bootstrap
{
    /// <summary>
    /// Keeps the plug-ins that are present by GUID. The host's part: <see cref="Initialize"/> names
    /// the host folder and lists the plug-ins that are installed without code here (R2API's modules,
    /// optional mods); <see cref="LoadPlugins"/> creates the plug-ins found in assemblies.
    /// </summary>
    public static class Chainloader
    {
        private static readonly ManualLogSource log = new ManualLogSource("BepInEx");

        private static string hostFolder;

        /// <summary>Plug-ins present, by GUID: listed ones (no Instance) and loaded ones.</summary>
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();

        /// <summary>Stand-in extra: the plug-ins created, in load order.</summary>
        public static List<BaseUnityPlugin> Plugins { get; } = new List<BaseUnityPlugin>();

        /// <summary>Stand-in extra: why each skipped or failed plug-in did not load, by GUID.</summary>
        public static Dictionary<string, string> DependencyErrors { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The folder the host runs in; config files go to &lt;HostFolder&gt;/config. Before
        /// <see cref="Initialize"/> it is the current directory.
        /// </summary>
        public static string HostFolder
        {
            get { return hostFolder ?? Directory.GetCurrentDirectory(); }
        }

        /// <summary>
        /// Starts over: clears the plug-ins, remembers the host folder and lists each given GUID as
        /// an installed plug-in (a PluginInfo with no Instance).
        /// </summary>
        public static void Initialize(string hostFolder, params string[] listedGuids)
        {
            if (hostFolder == null)
            {
                throw new ArgumentNullException(nameof(hostFolder));
            }
            Chainloader.hostFolder = Path.GetFullPath(hostFolder);
            PluginInfos.Clear();
            Plugins.Clear();
            DependencyErrors.Clear();
            foreach (string guid in listedGuids ?? new string[0])
            {
                if (string.IsNullOrEmpty(guid))
                {
                    continue;
                }
                PluginInfos[guid] = new PluginInfo
                {
                    Metadata = new BepInPlugin(guid, guid, "0.0.0"),
                    TypeName = null,
                    Instance = null
                };
            }
        }

        /// <summary>
        /// Finds the non-abstract BaseUnityPlugin classes marked [BepInPlugin] in the assemblies,
        /// orders them so that each loads after the plug-ins it depends on, skips one whose hard
        /// dependency is neither listed nor loaded, and creates each of the rest on a new
        /// GameObject (its Awake runs at once). Returns the plug-ins created, in load order.
        /// </summary>
        public static List<BaseUnityPlugin> LoadPlugins(params Assembly[] assemblies)
        {
            var candidates = new Dictionary<string, PluginInfo>();
            var types = new Dictionary<string, Type>();
            foreach (Assembly assembly in assemblies ?? new Assembly[0])
            {
                if (assembly == null)
                {
                    continue;
                }
                foreach (Type type in GetLoadableTypes(assembly))
                {
                    if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || !typeof(BaseUnityPlugin).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    BepInPlugin metadata = type.GetCustomAttributes(typeof(BepInPlugin), false).OfType<BepInPlugin>().FirstOrDefault();
                    if (metadata == null)
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(metadata.GUID))
                    {
                        log.LogWarning($"Skipping type [{type.FullName}] because its GUID is empty");
                        continue;
                    }
                    if (candidates.ContainsKey(metadata.GUID) || PluginInfos.ContainsKey(metadata.GUID))
                    {
                        log.LogWarning($"Skipping [{metadata}] ({type.FullName}) because a plug-in with this GUID is already present");
                        continue;
                    }
                    candidates[metadata.GUID] = new PluginInfo
                    {
                        Metadata = metadata,
                        TypeName = type.FullName,
                        Location = BaseUnityPlugin.SafeLocation(assembly),
                        Dependencies = type.GetCustomAttributes(typeof(BepInDependency), true).OfType<BepInDependency>().ToList(),
                        Processes = type.GetCustomAttributes(typeof(BepInProcess), true).OfType<BepInProcess>().ToList()
                    };
                    types[metadata.GUID] = type;
                }
            }

            List<string> order = SortByDependencies(candidates);
            var loaded = new List<BaseUnityPlugin>();
            foreach (string guid in order)
            {
                PluginInfo info = candidates[guid];
                List<string> missing = info.Dependencies
                    .Where(d => d.IsHard && !PluginInfos.ContainsKey(d.DependencyGUID))
                    .Select(d => d.DependencyGUID)
                    .ToList();
                if (missing.Count > 0)
                {
                    string reason = $"Could not load [{info.Metadata}] because it has missing hard dependencies: {string.Join(", ", missing)}";
                    DependencyErrors[guid] = reason;
                    log.LogWarning(reason);
                    continue;
                }

                // The entry goes in before the plug-in is created, so its Awake finds itself.
                PluginInfos[guid] = info;
                try
                {
                    log.LogInfo($"Loading [{info.Metadata}]");
                    var gameObject = new GameObject(info.Metadata.Name);
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                    var plugin = (BaseUnityPlugin)gameObject.AddComponent(types[guid]);
                    info.Instance = plugin;
                    loaded.Add(plugin);
                    Plugins.Add(plugin);
                }
                catch (Exception e)
                {
                    Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    PluginInfos.Remove(guid);
                    DependencyErrors[guid] = $"Error loading [{info.Metadata}]: {inner}";
                    log.LogError($"Error loading [{info.Metadata}]: {inner}");
                }
            }
            return loaded;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Depth-first topological order over the candidates, visited by GUID in ordinal order, so
        /// that every dependency (hard or soft) that is itself a candidate comes first. Plug-ins in
        /// a dependency cycle are skipped.
        /// </summary>
        private static List<string> SortByDependencies(Dictionary<string, PluginInfo> candidates)
        {
            var result = new List<string>();
            var state = new Dictionary<string, int>(); // 1 = visiting, 2 = done
            var cyclic = new HashSet<string>();

            void Visit(string guid, Stack<string> path)
            {
                int s;
                if (state.TryGetValue(guid, out s))
                {
                    if (s == 1)
                    {
                        foreach (string g in path.TakeWhile(g => g != guid))
                        {
                            cyclic.Add(g);
                        }
                        cyclic.Add(guid);
                    }
                    return;
                }
                state[guid] = 1;
                path.Push(guid);
                foreach (BepInDependency dependency in candidates[guid].Dependencies.OrderBy(d => d.DependencyGUID, StringComparer.Ordinal))
                {
                    if (candidates.ContainsKey(dependency.DependencyGUID))
                    {
                        Visit(dependency.DependencyGUID, path);
                    }
                }
                path.Pop();
                state[guid] = 2;
                result.Add(guid);
            }

            foreach (string guid in candidates.Keys.OrderBy(g => g, StringComparer.Ordinal))
            {
                Visit(guid, new Stack<string>());
            }
            foreach (string guid in cyclic)
            {
                string reason = $"Could not load [{candidates[guid].Metadata}] because it is part of a dependency cycle";
                DependencyErrors[guid] = reason;
                log.LogWarning(reason);
            }
            return result.Where(g => !cyclic.Contains(g)).ToList();
        }
    }
}
