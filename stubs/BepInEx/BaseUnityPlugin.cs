// Part of the plain stand-in for BepInEx (the mod loader): the base class of every plug-in.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    /// <summary>
    /// A plug-in is a MonoBehaviour that the loader creates on its own GameObject. Info, Logger
    /// and Config are set up in the constructor, so they are usable inside Awake.
    /// </summary>
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            Type type = GetType();
            BepInPlugin metadata = type.GetCustomAttributes(typeof(BepInPlugin), false).OfType<BepInPlugin>().FirstOrDefault()
                ?? new BepInPlugin(type.FullName, type.Name, "0.0.0");

            PluginInfo info;
            if (Chainloader.PluginInfos.TryGetValue(metadata.GUID, out info) && (info.Instance == null || ReferenceEquals(info.Instance, this)))
            {
                // The loader put the entry in before creating the plug-in.
                info.Instance = this;
            }
            else
            {
                info = new PluginInfo
                {
                    Metadata = metadata,
                    Instance = this,
                    TypeName = type.FullName,
                    Location = SafeLocation(type.Assembly),
                    Dependencies = type.GetCustomAttributes(typeof(BepInDependency), true).OfType<BepInDependency>().ToList(),
                    Processes = type.GetCustomAttributes(typeof(BepInProcess), true).OfType<BepInProcess>().ToList()
                };
            }
            Info = info;
            Logger = new ManualLogSource(metadata.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, metadata.GUID + ".cfg"), false, metadata);
        }

        public PluginInfo Info { get; }

        /// <summary>Protected in BepInEx; public here so the host and tests can read it.</summary>
        public ManualLogSource Logger { get; }

        /// <summary>The plug-in's own config file, &lt;host folder&gt;/config/&lt;GUID&gt;.cfg.</summary>
        public ConfigFile Config { get; }

        internal static string SafeLocation(Assembly assembly)
        {
            try
            {
                return assembly.Location ?? "";
            }
            catch (NotSupportedException)
            {
                return "";
            }
        }
    }
}
