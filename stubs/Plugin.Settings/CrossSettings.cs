// Stands in for Plugin.Settings (Xam.Plugins.Settings): key/value settings kept in a JSON file so they last across starts.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        static readonly object gate = new object();
        static readonly JsonSerializerSettings readSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        /// <summary>
        /// Unlike the plugin, which keeps values in the platform's preferences store, this stub
        /// keeps them in a JSON file. The file is read whole on every get and rewritten whole on
        /// every set, and PLUGIN_SETTINGS_PATH overrides its location.
        /// </summary>
        public static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalnoZo", "settings.json")
                    : path;
            }
        }

        static JObject Load(string path) =>
            File.Exists(path) ? JsonConvert.DeserializeObject<JObject>(File.ReadAllText(path), readSettings) ?? new JObject() : new JObject();

        static void Change(Action<JObject> change)
        {
            lock (gate)
            {
                var path = FilePath;
                var values = Load(path);
                change(values);
                var dir = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(dir);
                File.WriteAllText(path, values.ToString());
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                var token = Load(FilePath)[key];
                return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
            }
        }

        static bool Set<T>(string key, T value)
        {
            Change(values => values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value));
            return true;
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);
        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
    }
}
