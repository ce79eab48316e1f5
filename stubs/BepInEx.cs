// Stand-in for the BepInEx mod loader, which does not run here: only the members that the plug-in
// and its start call. A plug-in gets its config file and its logger from its BepInPlugin attribute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The version argument is dropped in this stub; BepInEx keeps it as the attribute's
        /// Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }

        public string GUID { get; }

        public string Name { get; }
    }

    public static class Paths
    {
        // The loader keeps it under the game's folder; here it is under the current folder.
        public static string ConfigPath = Path.Combine("BepInEx", "config");
    }

    public class LogSource
    {
        private readonly string sourceName;

        public LogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine($"[Info   :{sourceName}] {data}");
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
            Logger = new LogSource(info.Name);
        }

        public ConfigFile Config { get; }

        protected LogSource Logger { get; }
    }
}

namespace BepInEx.Configuration
{
    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);

        public abstract string ToDescriptionString();
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        private readonly T minValue;
        private readonly T maxValue;

        public AcceptableValueRange(T minValue, T maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public override object Clamp(object value)
        {
            if (minValue.CompareTo(value) > 0)
            {
                return minValue;
            }
            return maxValue.CompareTo(value) < 0 ? maxValue : value;
        }

        public override string ToDescriptionString()
        {
            return string.Format(CultureInfo.InvariantCulture, "# Acceptable value range: From {0} to {1}", minValue, maxValue);
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }

        public string Description { get; }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public class ConfigEntry<T>
    {
        internal ConfigEntry(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Read-only here; in BepInEx, setting Value clamps it, raises SettingChanged and may save
        /// the file.
        /// </summary>
        public T Value { get; }
    }

    public class ConfigFile
    {
        private readonly string configFilePath;
        private readonly Dictionary<(string, string), string> fileValues = new Dictionary<(string, string), string>();
        private readonly List<(string Section, string Key, object Default, object Value, ConfigDescription Description)> entries =
            new List<(string, string, object, object, ConfigDescription)>();

        public ConfigFile(string configFilePath)
        {
            this.configFilePath = configFilePath;
            if (!File.Exists(configFilePath))
            {
                return;
            }
            string section = "";
            foreach (string rawLine in File.ReadAllLines(configFilePath))
            {
                string line = rawLine.Trim();
                int split = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (!line.StartsWith("#") && split >= 0)
                {
                    fileValues[(section, line.Substring(0, split).Trim())] = line.Substring(split + 1).Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            object value = defaultValue;
            if (fileValues.TryGetValue((section, key), out string text))
            {
                try
                {
                    value = Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                }
            }
            // This stub calls Clamp on every Bind, so an entry without acceptable values throws
            // here; BepInEx leaves such a value unclamped.
            value = configDescription.AcceptableValues.Clamp(value);
            // Binding the same section and key again adds a second entry and file line in this
            // stub; BepInEx returns the entry it already holds.
            entries.Add((section, key, defaultValue, value, configDescription));
            Save();
            return new ConfigEntry<T>((T)value);
        }

        /// <summary>
        /// Keys in the file that no Bind asked for are dropped on save here; BepInEx writes them
        /// back.
        /// </summary>
        private void Save()
        {
            var lines = new List<string>();
            foreach (var group in entries.GroupBy(entry => entry.Section))
            {
                lines.Add($"[{group.Key}]");
                lines.Add("");
                foreach (var entry in group)
                {
                    lines.AddRange(entry.Description.Description.Split('\n').Select(line => "## " + line));
                    lines.Add($"# Setting type: {entry.Default.GetType().Name}");
                    lines.Add("# Default value: " + Convert.ToString(entry.Default, CultureInfo.InvariantCulture));
                    lines.Add(entry.Description.AcceptableValues.ToDescriptionString());
                    lines.Add($"{entry.Key} = {Convert.ToString(entry.Value, CultureInfo.InvariantCulture)}");
                    lines.Add("");
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(configFilePath)));
            File.WriteAllLines(configFilePath, lines);
        }
    }
}
