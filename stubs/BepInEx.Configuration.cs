// Stand-in for BepInEx's settings: a real settings file of sections, "## description" comments and
// "Key = Value" lines, read when the ConfigFile is made and on Reload, written on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly Dictionary<(string Section, string Key), ConfigEntryBase> _entries = new();
        private Dictionary<(string Section, string Key), string> _savedValues = new();

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (File.Exists(configPath)) _savedValues = ReadFile();
        }

        public string ConfigFilePath { get; }

        public bool SaveOnConfigSet { get; set; } = true;

        /// <summary>
        /// Returns the entry already bound under this section and key. A new entry takes the value
        /// saved in the file, if there is one, else the default.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            if (_entries.TryGetValue((section, key), out ConfigEntryBase? bound)) return (ConfigEntry<T>)bound;
            ConfigEntry<T> entry = new(section, key, defaultValue, configDescription);
            if (_savedValues.TryGetValue((section, key), out string? saved)) entry.SetSerializedValue(saved);
            _entries.Add((section, key), entry);
            if (SaveOnConfigSet) Save();
            return entry;
        }

        public void Save()
        {
            StringBuilder text = new();
            string? section = null;
            foreach (ConfigEntryBase entry in _entries.Values)
            {
                if (entry.Section != section)
                {
                    section = entry.Section;
                    text.Append('[').Append(section).Append("]\n\n");
                }
                // BepInEx also writes each setting's type and default value and sorts the
                // sections. This stub writes only the description and keeps the order of binding.
                text.Append("## ").Append(entry.Description.Description).Append('\n');
                text.Append(entry.Key).Append(" = ").Append(entry.GetSerializedValue()).Append("\n\n");
            }
            File.WriteAllText(ConfigFilePath, text.ToString());
        }

        /// <summary>
        /// Reads the file again and sets each bound entry to the value saved there.
        /// </summary>
        public void Reload()
        {
            _savedValues = ReadFile();
            foreach (ConfigEntryBase entry in _entries.Values)
            {
                if (_savedValues.TryGetValue((entry.Section, entry.Key), out string? saved)) entry.SetSerializedValue(saved);
            }
        }

        private Dictionary<(string Section, string Key), string> ReadFile()
        {
            Dictionary<(string Section, string Key), string> values = new();
            string section = "";
            foreach (string rawLine in File.ReadAllLines(ConfigFilePath))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith('#')) continue;
                if (line.StartsWith('[') && line.EndsWith(']'))
                {
                    section = line[1..^1];
                    continue;
                }
                int split = line.IndexOf('=');
                // A line with no "=" throws here, while BepInEx skips such lines.
                if (split <= 0) throw new FormatException($"Not a setting: {rawLine}");
                values[(section, line[..split].Trim())] = line[(split + 1)..].Trim();
            }
            return values;
        }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(string section, string key, ConfigDescription description)
        {
            Section = section;
            Key = key;
            Description = description;
        }

        public string Section { get; }

        public string Key { get; }

        public ConfigDescription Description { get; }

        public abstract string GetSerializedValue();

        public abstract void SetSerializedValue(string value);
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigEntry(string section, string key, T defaultValue, ConfigDescription description) : base(section, key, description)
        {
            Value = defaultValue;
        }

        /// <summary>
        /// Setting Value here neither saves the file nor raises an event, unlike BepInEx.
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// Enums are written by member name.
        /// </summary>
        public override string GetSerializedValue() => Convert.ToString(Value, CultureInfo.InvariantCulture) ?? "";

        /// <summary>
        /// The plug-in binds enum entries only. Throws when the text names no member of T.
        /// </summary>
        public override void SetSerializedValue(string value)
        {
            // An unreadable value throws FormatException here, while BepInEx logs a warning and
            // keeps the old value.
            if (!Enum.TryParse(typeof(T), value, out object? member) || !Enum.IsDefined(typeof(T), member))
                throw new FormatException($"{value} is not a value of {typeof(T).Name}");
            Value = (T)member;
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase? acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags;
        }

        public string Description { get; }

        public AcceptableValueBase? AcceptableValues { get; }

        public object[] Tags { get; }
    }

    public abstract class AcceptableValueBase
    {
        protected AcceptableValueBase(Type valueType)
        {
        }

        public abstract object Clamp(object value);

        public abstract bool IsValid(object value);

        public abstract string ToDescriptionString();
    }

    /// <summary>
    /// Type only.
    /// </summary>
    public struct KeyboardShortcut
    {
    }
}
