// Part of the plain stand-in for BepInEx (the mod loader): the base class of every plug-in, what the loader knows of one, and its log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    /// <summary>Config is set up in the constructor, so it is usable inside Awake.</summary>
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            Type type = GetType();
            BepInPlugin metadata = type.GetCustomAttributes(typeof(BepInPlugin), false).OfType<BepInPlugin>().FirstOrDefault()
                ?? new BepInPlugin(type.FullName, type.Name, "0.0.0");
            if (!Chainloader.PluginInfos.TryGetValue(metadata.GUID, out PluginInfo info) || (info.Instance != null && !ReferenceEquals(info.Instance, this)))
            {
                info = new PluginInfo { Metadata = metadata, Dependencies = PluginInfo.DependenciesOf(type) };
            }
            info.Instance = this;
            Config = new ConfigFile(Path.Combine(Chainloader.HostFolder, "config", metadata.GUID + ".cfg"), metadata);
        }

        /// <summary>The plug-in's own config file, &lt;host folder&gt;/config/&lt;GUID&gt;.cfg.</summary>
        public ConfigFile Config { get; }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public IEnumerable<BepInDependency> Dependencies { get; internal set; } = new List<BepInDependency>();
        /// <summary>The created plug-in; null for a plug-in the host only lists as installed.</summary>
        public BaseUnityPlugin Instance { get; internal set; }

        internal static List<BepInDependency> DependenciesOf(Type type) => type.GetCustomAttributes(typeof(BepInDependency), true).OfType<BepInDependency>().ToList();
        public override string ToString() => Metadata?.ToString() ?? base.ToString();
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public string SourceName { get; }

        private void Log(string level, object data) => Console.Error.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
        public void LogError(object data) => Log("Error", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogInfo(object data) => Log("Info", data);
    }
}
