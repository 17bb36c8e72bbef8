// Stand-in for Xam.Plugins.Settings: the phone stand-in's settings store, a JSON file in the device folder
// (Phone.Device.Storage), so settings outlive a restart as on a phone.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Phone.Device;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    class SettingsImplementation : ISettings
    {
        static readonly object gate = new object();

        static string FilePath => Storage.PathOf("settings.json");

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value);

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                var value = Load()[key];
                return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
            }
        }

        static bool Set<T>(string key, T value)
        {
            lock (gate)
            {
                var settings = Load();
                settings[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                File.WriteAllText(FilePath, settings.ToString(Formatting.Indented));
                return true;
            }
        }

        static JObject Load() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
    }
}

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string, int and bool values are offered here; the plugin's interface also has other
    /// value types, a file name argument, and Remove, Clear and Contains.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, bool value);
    }
}
