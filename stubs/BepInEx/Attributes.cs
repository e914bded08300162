// Part of the plain stand-in for BepInEx (the mod loader): the attributes a plug-in class carries.
using System;

namespace BepInEx
{
    /// <summary>
    /// Marks a class as a plug-in and names it. The loader only creates classes that carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = TryParseVersion(Version);
            this.VersionString = Version;
        }

        public string GUID { get; protected set; }

        public string Name { get; protected set; }

        /// <summary>The version as parsed; null when the text is not a plain dotted version.</summary>
        public Version Version { get; protected set; }

        /// <summary>Stand-in extra: the version text exactly as written in the attribute.</summary>
        public string VersionString { get; protected set; }

        private static Version TryParseVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return null;
            }
            System.Version parsed;
            return System.Version.TryParse(version, out parsed) ? parsed : null;
        }

        public override string ToString()
        {
            return $"{Name} {VersionString} ({GUID})";
        }
    }

    /// <summary>
    /// Names another plug-in this one depends on. A hard dependency must be present or this
    /// plug-in is skipped; a soft one only makes it load after that plug-in when both are there.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags
        {
            HardDependency = 1,
            SoftDependency = 2
        }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }

        public string DependencyGUID { get; protected set; }

        public DependencyFlags Flags { get; protected set; }

        public bool IsHard => (Flags & DependencyFlags.SoftDependency) == 0;
    }

    /// <summary>
    /// Names a game executable the plug-in is meant for. Recorded only; the stand-in host is not a
    /// game process, so it does not filter on it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public BepInProcess(string ProcessName)
        {
            this.ProcessName = ProcessName;
        }

        public string ProcessName { get; protected set; }
    }
}
