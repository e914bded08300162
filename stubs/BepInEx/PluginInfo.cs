// Part of the plain stand-in for BepInEx (the mod loader): what the loader knows of one plug-in.
using System.Collections.Generic;
using System.IO;
using BepInEx.Bootstrap;

namespace BepInEx
{
    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }

        public IEnumerable<BepInProcess> Processes { get; internal set; } = new List<BepInProcess>();

        public IEnumerable<BepInDependency> Dependencies { get; internal set; } = new List<BepInDependency>();

        /// <summary>The created plug-in; null for a plug-in the host only lists as installed.</summary>
        public BaseUnityPlugin Instance { get; internal set; }

        /// <summary>The file of the assembly the plug-in came from (empty for a listed one).</summary>
        public string Location { get; internal set; } = "";

        public string TypeName { get; internal set; }

        public override string ToString()
        {
            return Metadata != null ? Metadata.ToString() : base.ToString();
        }
    }

    /// <summary>
    /// Folders of the installation. In the stand-in they follow the host folder given to
    /// <see cref="Chainloader.Initialize"/>.
    /// </summary>
    public static class Paths
    {
        public static string GameRootPath => Chainloader.HostFolder;

        /// <summary>Where the plug-ins' config files go: &lt;host folder&gt;/config.</summary>
        public static string ConfigPath => Path.Combine(Chainloader.HostFolder, "config");
    }
}
