// Part of the plain stand-in for BepInEx (the mod loader): a config file that is really read and written, and its settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    /// <summary>A .cfg file of settings in sections; when saved, the settings nothing bound are kept as they were.</summary>
    public class ConfigFile
    {
        private readonly BepInPlugin ownerMetadata;
        private readonly Dictionary<ConfigDefinition, ConfigEntryBase> entries = new Dictionary<ConfigDefinition, ConfigEntryBase>();
        private readonly Dictionary<ConfigDefinition, string> orphanedEntries = new Dictionary<ConfigDefinition, string>();
        private bool loading;

        public ConfigFile(string configPath, BepInPlugin ownerMetadata)
        {
            ConfigFilePath = Path.GetFullPath(configPath);
            this.ownerMetadata = ownerMetadata;
            if (!File.Exists(ConfigFilePath))
            {
                return;
            }
            string section = "";
            foreach (string line in File.ReadAllLines(ConfigFilePath).Select(l => l.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                }
                else if (!line.StartsWith("#") && equals >= 0)
                {
                    orphanedEntries[new ConfigDefinition(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public string ConfigFilePath { get; }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description ?? ""));

        /// <summary>Creates the setting, or returns it when already bound; the file is written when it lacks the setting.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            var definition = new ConfigDefinition(section, key);
            if (entries.TryGetValue(definition, out ConfigEntryBase existing))
            {
                // If the same section and key are bound again with another type, this cast throws
                // InvalidCastException. BepInEx instead rejects that case with an
                // ArgumentException.
                return (ConfigEntry<T>)existing;
            }
            var entry = new ConfigEntry<T>(this, definition, defaultValue, configDescription ?? new ConfigDescription(""));
            entries[definition] = entry;
            if (orphanedEntries.TryGetValue(definition, out string text))
            {
                loading = true;
                entry.SetSerializedValue(text);
                loading = false;
                orphanedEntries.Remove(definition);
            }
            else
            {
                Save();
            }
            return entry;
        }

        /// <summary>Per section (in ordinal order) a [Section] header, then per setting its comments, "key = value" and a blank line.</summary>
        public void Save()
        {
            if (loading)
            {
                return;
            }
            var writer = new StringWriter { NewLine = "\n" };
            if (ownerMetadata != null)
            {
                writer.WriteLine($"## Settings file was created by plugin {ownerMetadata.Name} v{ownerMetadata.VersionString}");
                writer.WriteLine($"## Plugin GUID: {ownerMetadata.GUID}");
                writer.WriteLine();
            }
            var all = entries.Select(kv => (definition: kv.Key, entry: kv.Value, text: kv.Value.GetSerializedValue()))
                .Concat(orphanedEntries.Select(kv => (definition: kv.Key, entry: (ConfigEntryBase)null, text: kv.Value)));
            foreach (var section in all.GroupBy(x => x.definition.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                writer.WriteLine($"[{section.Key}]");
                writer.WriteLine();
                foreach (var item in section)
                {
                    item.entry?.WriteDescription(writer);
                    writer.WriteLine($"{item.definition.Key} = {item.text}");
                    writer.WriteLine();
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, writer.ToString(), new UTF8Encoding(false));
        }
    }

    /// <summary>The section and key that name a setting.</summary>
    public class ConfigDefinition
    {
        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }

        public string Section { get; }
        public string Key { get; }

        public override bool Equals(object obj) => obj is ConfigDefinition other && Section == other.Section && Key == other.Key;
        public override int GetHashCode() => (Section.GetHashCode() * 397) ^ Key.GetHashCode();
        public override string ToString() => Section + "." + Key;
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigDefinition definition, Type settingType, object defaultValue, ConfigDescription description)
        {
            Definition = definition;
            SettingType = settingType;
            DefaultValue = defaultValue;
            Description = description;
        }

        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        public string GetSerializedValue() => ToText(BoxedValue);

        private static string ToText(object value) => value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>Reads bool, int, float or string; text that does not parse is ignored with a warning.</summary>
        public void SetSerializedValue(string value)
        {
            try
            {
                // Types other than float go through Convert.ChangeType. For an enum setting this
                // throws, so the value is ignored with a warning. BepInEx reads enum settings by
                // name.
                BoxedValue = SettingType == typeof(float)
                    ? float.Parse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture)
                    : Convert.ChangeType(value, SettingType, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"[Warning:BepInEx] Config value of setting \"{Definition}\" could not be parsed and will be ignored. Reason: {e.Message}; Value: {value}");
            }
        }

        internal void WriteDescription(TextWriter writer)
        {
            if (Description.Description.Length > 0)
            {
                foreach (string line in Description.Description.Replace("\r\n", "\n").Split('\n'))
                {
                    writer.WriteLine("## " + line);
                }
            }
            writer.WriteLine("# Setting type: " + SettingType.Name);
            writer.WriteLine("# Default value: " + ToText(DefaultValue));
            if (Description.AcceptableValues != null)
            {
                writer.WriteLine(Description.AcceptableValues.ToDescriptionString());
            }
        }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile file;
        private T typedValue;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(definition, typeof(T), defaultValue, description)
        {
            this.file = file;
            typedValue = Clamp(defaultValue);
        }

        /// <summary>Setting a different value saves the file.</summary>
        public T Value
        {
            get => typedValue;
            set
            {
                value = Clamp(value);
                if (!Equals(typedValue, value))
                {
                    typedValue = value;
                    file.Save();
                }
            }
        }

        public override object BoxedValue
        {
            get => Value;
            set => Value = (T)value;
        }

        private T Clamp(T value) => Description.AcceptableValues != null ? (T)Description.AcceptableValues.Clamp(value) : value;
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }

        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
        public abstract string ToDescriptionString();
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        /// <summary>
        /// There is no check here that minValue is at most maxValue, unlike BepInEx, which throws
        /// an ArgumentException in that case. With the bounds reversed, Clamp here gives MinValue
        /// for any value below it and MaxValue for any other value above MaxValue.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public T MinValue { get; }
        public T MaxValue { get; }

        public override object Clamp(object value) => MinValue.CompareTo(value) > 0 ? MinValue : MaxValue.CompareTo(value) < 0 ? MaxValue : value;
        public override string ToDescriptionString() => string.Format(CultureInfo.InvariantCulture, "# Acceptable value range: From {0} to {1}", MinValue, MaxValue);
    }
}
