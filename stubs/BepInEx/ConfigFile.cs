// Part of the plain stand-in for BepInEx (the mod loader): a config file that is really read and written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    /// <summary>
    /// A .cfg file of settings in sections. Bind reads a setting's value from the file; when the
    /// file lacks it, the file is written with every setting (bound ones with their description,
    /// type and default; unbound ones the file already held kept as they were).
    /// </summary>
    public class ConfigFile : IEnumerable<KeyValuePair<ConfigDefinition, ConfigEntryBase>>
    {
        private readonly object ioLock = new object();
        private readonly BepInPlugin ownerMetadata;
        private bool disableSaving;

        public ConfigFile(string configPath, bool saveOnInit) : this(configPath, saveOnInit, null)
        {
        }

        public ConfigFile(string configPath, bool saveOnInit, BepInPlugin ownerMetadata)
        {
            if (configPath == null)
            {
                throw new ArgumentNullException(nameof(configPath));
            }
            ConfigFilePath = Path.GetFullPath(configPath);
            this.ownerMetadata = ownerMetadata;
            if (File.Exists(ConfigFilePath))
            {
                Reload();
            }
            else if (saveOnInit)
            {
                Save();
            }
        }

        public string ConfigFilePath { get; }

        /// <summary>When on (the default), setting a bound value saves the file.</summary>
        public bool SaveOnConfigSet { get; set; } = true;

        /// <summary>The bound settings.</summary>
        protected Dictionary<ConfigDefinition, ConfigEntryBase> Entries { get; } = new Dictionary<ConfigDefinition, ConfigEntryBase>();

        /// <summary>Settings the file holds that nothing has bound (yet), as their text.</summary>
        public Dictionary<ConfigDefinition, string> OrphanedEntries { get; } = new Dictionary<ConfigDefinition, string>();

        public event EventHandler<SettingChangedEventArgs> SettingChanged;

        public event EventHandler ConfigReloaded;

        public int Count
        {
            get { lock (ioLock) { return Entries.Count; } }
        }

        public ICollection<ConfigDefinition> Keys
        {
            get { lock (ioLock) { return Entries.Keys.ToList(); } }
        }

        public ConfigEntryBase this[ConfigDefinition key]
        {
            get { lock (ioLock) { return Entries[key]; } }
        }

        public ConfigEntryBase this[string section, string key] => this[new ConfigDefinition(section, key)];

        public bool ContainsKey(ConfigDefinition key)
        {
            lock (ioLock)
            {
                return Entries.ContainsKey(key);
            }
        }

        public bool TryGetEntry<T>(string section, string key, out ConfigEntry<T> entry)
        {
            return TryGetEntry(new ConfigDefinition(section, key), out entry);
        }

        public bool TryGetEntry<T>(ConfigDefinition configDefinition, out ConfigEntry<T> entry)
        {
            lock (ioLock)
            {
                ConfigEntryBase found;
                if (Entries.TryGetValue(configDefinition, out found))
                {
                    entry = found as ConfigEntry<T>;
                    return entry != null;
                }
                entry = null;
                return false;
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return Bind(new ConfigDefinition(section, key), defaultValue, new ConfigDescription(description ?? ""));
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            return Bind(new ConfigDefinition(section, key), defaultValue, configDescription);
        }

        /// <summary>
        /// Creates the setting, or returns it when already bound with the same type. Its value
        /// comes from the file when the file holds it; otherwise it is the default and the file
        /// is written (when SaveOnConfigSet is on).
        /// </summary>
        public ConfigEntry<T> Bind<T>(ConfigDefinition configDefinition, T defaultValue, ConfigDescription configDescription = null)
        {
            if (configDefinition == null)
            {
                throw new ArgumentNullException(nameof(configDefinition));
            }
            if (!TomlTypeConverter.CanConvert(typeof(T)))
            {
                throw new ArgumentException($"Type {typeof(T)} is not supported by the config system. Supported types: string, bool, integer types, float, double, decimal and enums");
            }
            lock (ioLock)
            {
                ConfigEntryBase existing;
                if (Entries.TryGetValue(configDefinition, out existing))
                {
                    var typed = existing as ConfigEntry<T>;
                    if (typed == null)
                    {
                        throw new InvalidOperationException($"The setting {configDefinition} is already bound with type {existing.SettingType.Name}");
                    }
                    return typed;
                }

                var entry = new ConfigEntry<T>(this, configDefinition, defaultValue, configDescription);
                Entries[configDefinition] = entry;

                string text;
                if (OrphanedEntries.TryGetValue(configDefinition, out text))
                {
                    disableSaving = true;
                    try
                    {
                        entry.SetSerializedValue(text);
                    }
                    finally
                    {
                        disableSaving = false;
                    }
                    OrphanedEntries.Remove(configDefinition);
                }
                else if (SaveOnConfigSet)
                {
                    Save();
                }
                return entry;
            }
        }

        /// <summary>Reads the file again: bound settings take its values, the rest are kept as orphans.</summary>
        public void Reload()
        {
            lock (ioLock)
            {
                OrphanedEntries.Clear();
                string section = "";
                disableSaving = true;
                try
                {
                    foreach (string rawLine in File.ReadAllLines(ConfigFilePath))
                    {
                        string line = rawLine.Trim();
                        if (line.Length == 0 || line.StartsWith("#"))
                        {
                            continue;
                        }
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            section = line.Substring(1, line.Length - 2).Trim();
                            continue;
                        }
                        int equals = line.IndexOf('=');
                        if (equals < 0)
                        {
                            continue;
                        }
                        string key = line.Substring(0, equals).Trim();
                        string value = line.Substring(equals + 1).Trim();
                        var definition = new ConfigDefinition(section, key, true);
                        ConfigEntryBase entry;
                        if (Entries.TryGetValue(definition, out entry))
                        {
                            entry.SetSerializedValue(value);
                        }
                        else
                        {
                            OrphanedEntries[definition] = value;
                        }
                    }
                }
                finally
                {
                    disableSaving = false;
                }
            }
            ConfigReloaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes every setting: a [Section] header per section (sections in ordinal order), then
        /// for each setting its description comments, "key = value" and a blank line.
        /// </summary>
        public void Save()
        {
            lock (ioLock)
            {
                string directory = Path.GetDirectoryName(ConfigFilePath);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                var all = Entries.Select(kv => new { Definition = kv.Key, Entry = kv.Value, Text = kv.Value.GetSerializedValue() })
                    .Concat(OrphanedEntries.Select(kv => new { Definition = kv.Key, Entry = (ConfigEntryBase)null, Text = kv.Value }));

                var writer = new StringWriter();
                writer.NewLine = "\n";
                if (ownerMetadata != null)
                {
                    writer.WriteLine($"## Settings file was created by plugin {ownerMetadata.Name} v{ownerMetadata.VersionString}");
                    writer.WriteLine($"## Plugin GUID: {ownerMetadata.GUID}");
                    writer.WriteLine();
                }
                foreach (var section in all.GroupBy(x => x.Definition.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
                {
                    writer.WriteLine($"[{section.Key}]");
                    writer.WriteLine();
                    foreach (var item in section)
                    {
                        item.Entry?.WriteDescription(writer);
                        writer.WriteLine($"{item.Definition.Key} = {item.Text}");
                        writer.WriteLine();
                    }
                }
                File.WriteAllText(ConfigFilePath, writer.ToString(), new UTF8Encoding(false));
            }
        }

        internal void OnSettingChanged(object sender, ConfigEntryBase changedEntryBase)
        {
            if (changedEntryBase == null)
            {
                throw new ArgumentNullException(nameof(changedEntryBase));
            }
            if (SaveOnConfigSet && !disableSaving)
            {
                Save();
            }
            SettingChanged?.Invoke(sender, new SettingChangedEventArgs(changedEntryBase));
        }

        public IEnumerator<KeyValuePair<ConfigDefinition, ConfigEntryBase>> GetEnumerator()
        {
            lock (ioLock)
            {
                return Entries.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
