// Stand-in for the mod loader (BepInEx) and the engine (UnityEngine): only the members that
// Plugin calls. Not the real loader; written from Plugin's own calls.
using BepInEx.Configuration;
using BepInEx.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour
    {
    }
}

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// This stub drops the version argument, unlike BepInEx, whose attribute keeps it as a
        /// Version property.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    // Settings file BepInEx/config/<GUID>.cfg under the working folder; log named after the plug-in.
    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
            Logger = new ManualLogSource(info.Name);
        }

        public ConfigFile Config { get; }
        public ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string _name;

        public ManualLogSource(string name) => _name = name;

        public void LogInfo(object message) => Console.WriteLine($"[Info: {_name}] {message}");
        public void LogError(object message) => Console.WriteLine($"[Error: {_name}] {message}");
    }
}

// The settings file: reads the user's edits, writes back every bound setting.
namespace BepInEx.Configuration
{
    /// <summary>
    /// In this stub, setting Value neither writes the file nor raises SettingChanged; in BepInEx a
    /// change is saved and signalled.
    /// </summary>
    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    public class ConfigFile
    {
        private readonly string _path;
        private readonly Dictionary<(string, string), string> _saved = new Dictionary<(string, string), string>();
        private readonly List<(string Section, string Key, string Description, object Value)> _bound =
            new List<(string, string, string, object)>();

        public ConfigFile(string path)
        {
            _path = path;
            var section = "";
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                var text = line.Trim();
                var equals = text.IndexOf('=');
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    section = text.Trim('[', ']');
                }
                else if (!text.StartsWith("#") && equals > 0)
                {
                    _saved[(section, text.Substring(0, equals).Trim())] = text.Substring(equals + 1).Trim();
                }
            }
        }

        /// <summary>
        /// This stub makes a new entry on every call and writes the key again, while BepInEx
        /// returns the entry already bound to that key.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T>
            {
                Value = _saved.TryGetValue((section, key), out var saved)
                    ? (T)Convert.ChangeType(saved, typeof(T), CultureInfo.InvariantCulture) : defaultValue,
            };
            _bound.Add((section, key, description, entry.Value));
            Save();
            return entry;
        }

        private void Save()
        {
            var lines = new List<string>();
            foreach (var section in _bound.GroupBy(setting => setting.Section))
            {
                lines.Add($"[{section.Key}]");
                foreach (var setting in section)
                {
                    lines.Add("# " + setting.Description);
                    lines.Add(setting.Key + " = " + Convert.ToString(setting.Value, CultureInfo.InvariantCulture));
                }
                lines.Add("");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllLines(_path, lines);
        }
    }
}
