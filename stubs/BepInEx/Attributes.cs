// Part of the plain stand-in for BepInEx (the mod loader): the attributes a plug-in class carries.
using System;

namespace BepInEx
{
    /// <summary>Marks a class as a plug-in and names it. The loader only creates classes that carry it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            VersionString = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string VersionString { get; }
        public override string ToString() => $"{Name} {VersionString} ({GUID})";
    }

    /// <summary>A hard dependency must be present or the plug-in is skipped; a soft one only orders the loading.</summary>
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

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
        public bool IsHard => (Flags & DependencyFlags.SoftDependency) == 0;
    }
}
