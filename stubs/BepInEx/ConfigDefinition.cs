// Part of the plain stand-in for BepInEx (the mod loader): the section and key that name a setting.
using System;

namespace BepInEx.Configuration
{
    public class ConfigDefinition : IEquatable<ConfigDefinition>
    {
        private static readonly char[] invalidKeyChars = { '=', '\n', '\r', '\t', '\\', '"', '\'', '[', ']' };

        public ConfigDefinition(string section, string key)
        {
            CheckInvalidChars(section, nameof(section));
            CheckInvalidChars(key, nameof(key));
            Section = section;
            Key = key;
        }

        /// <summary>For names read back from a file, which need no checking.</summary>
        internal ConfigDefinition(string section, string key, bool unchecked_)
        {
            Section = section ?? "";
            Key = key ?? "";
        }

        public string Section { get; }

        public string Key { get; }

        private static void CheckInvalidChars(string value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
            if (value.Trim() != value)
            {
                throw new ArgumentException("Cannot use whitespace characters at start or end of section and key names", name);
            }
            if (value.IndexOfAny(invalidKeyChars) >= 0)
            {
                throw new ArgumentException(@"Cannot use any of the following characters in section and key names: = \n \t \ "" ' [ ]", name);
            }
        }

        public bool Equals(ConfigDefinition other)
        {
            return other != null && string.Equals(Section, other.Section, StringComparison.Ordinal) && string.Equals(Key, other.Key, StringComparison.Ordinal);
        }

        public override bool Equals(object obj) => Equals(obj as ConfigDefinition);

        public override int GetHashCode()
        {
            unchecked
            {
                return (Section.GetHashCode() * 397) ^ Key.GetHashCode();
            }
        }

        public static bool operator ==(ConfigDefinition left, ConfigDefinition right) => Equals(left, right);

        public static bool operator !=(ConfigDefinition left, ConfigDefinition right) => !Equals(left, right);

        public override string ToString() => Section + "." + Key;
    }
}
