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
    public static class Chainloader
    {
        private static readonly ManualLogSource log = new ManualLogSource("BepInEx");
        private static string hostFolder;

        /// <summary>Plug-ins present, by GUID: listed ones (no Instance) and loaded ones.</summary>
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();

        /// <summary>Config files go to &lt;HostFolder&gt;/config. Before Initialize it is the current directory.</summary>
        public static string HostFolder => hostFolder ?? Directory.GetCurrentDirectory();

        /// <summary>Starts over: remembers the host folder and lists each GUID as an installed plug-in with no Instance.</summary>
        public static void Initialize(string hostFolder, params string[] listedGuids)
        {
            Chainloader.hostFolder = Path.GetFullPath(hostFolder);
            PluginInfos.Clear();
            foreach (string guid in listedGuids.Where(g => !string.IsNullOrEmpty(g)))
            {
                PluginInfos[guid] = new PluginInfo { Metadata = new BepInPlugin(guid, guid, "0.0.0") };
            }
        }

        /// <summary>Creates the plug-ins found, dependencies first, else by GUID; one missing a hard dependency is skipped.</summary>
        public static List<BaseUnityPlugin> LoadPlugins(params Assembly[] assemblies)
        {
            var candidates = new SortedDictionary<string, (PluginInfo info, Type type)>(StringComparer.Ordinal);
            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()))
            {
                BepInPlugin metadata = type.GetCustomAttributes(typeof(BepInPlugin), false).OfType<BepInPlugin>().FirstOrDefault();
                if (type.IsAbstract || !typeof(BaseUnityPlugin).IsAssignableFrom(type) || string.IsNullOrEmpty(metadata?.GUID))
                {
                    continue;
                }
                if (candidates.ContainsKey(metadata.GUID) || PluginInfos.ContainsKey(metadata.GUID))
                {
                    log.LogWarning($"Skipping [{metadata}] ({type.FullName}) because a plug-in with this GUID is already present");
                    continue;
                }
                candidates[metadata.GUID] = (new PluginInfo { Metadata = metadata, Dependencies = PluginInfo.DependenciesOf(type) }, type);
            }

            var order = new List<string>();
            var seen = new HashSet<string>();
            void Visit(string guid)
            {
                if (!seen.Add(guid))
                {
                    return;
                }
                foreach (string dependency in candidates[guid].info.Dependencies.Select(d => d.DependencyGUID).Where(candidates.ContainsKey).OrderBy(g => g, StringComparer.Ordinal))
                {
                    Visit(dependency);
                }
                order.Add(guid);
            }
            foreach (string guid in candidates.Keys)
            {
                Visit(guid);
            }

            var loaded = new List<BaseUnityPlugin>();
            foreach (string guid in order)
            {
                (PluginInfo info, Type type) = candidates[guid];
                List<string> missing = info.Dependencies.Where(d => d.IsHard && !PluginInfos.ContainsKey(d.DependencyGUID)).Select(d => d.DependencyGUID).ToList();
                if (missing.Count > 0)
                {
                    log.LogWarning($"Could not load [{info.Metadata}] because it has missing hard dependencies: {string.Join(", ", missing)}");
                    continue;
                }
                // The entry goes in before the plug-in is created, so its Awake finds itself.
                PluginInfos[guid] = info;
                try
                {
                    log.LogInfo($"Loading [{info.Metadata}]");
                    info.Instance = (BaseUnityPlugin)new GameObject(info.Metadata.Name).AddComponent(type);
                    loaded.Add(info.Instance);
                }
                catch (Exception e)
                {
                    PluginInfos.Remove(guid);
                    log.LogError($"Error loading [{info.Metadata}]: {(e as TargetInvocationException)?.InnerException ?? e}");
                }
            }
            return loaded;
        }
    }
}
