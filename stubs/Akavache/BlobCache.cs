// Stand-in for Akavache: the phone stand-in's key/value cache, one JSON file per key in the device folder
// (Phone.Device.Storage), so cached objects outlive a restart as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Phone.Device;

namespace Akavache
{
    public static class BlobCache
    {
        public static ObjectCache LocalMachine { get; } = new ObjectCache("LocalMachine");
    }

    public class ObjectCache
    {
        readonly string name;

        public ObjectCache(string name) => this.name = name;

        /// <summary>Throws KeyNotFoundException when nothing is stored under <paramref name="key"/>.</summary>
        public Task<T> GetObject<T>(string key)
        {
            var path = PathOf(key);
            if (!File.Exists(path))
                return Task.FromException<T>(new KeyNotFoundException("The given key '" + key + "' was not present in the cache."));
            return Task.FromResult(JsonConvert.DeserializeObject<T>(File.ReadAllText(path)));
        }

        public Task InsertObject<T>(string key, T value)
        {
            File.WriteAllText(PathOf(key), JsonConvert.SerializeObject(value));
            return Task.CompletedTask;
        }

        /// <summary>The key as a file name, with characters a file name can't hold made '_'.</summary>
        string PathOf(string key) => Storage.PathOf("Akavache", name, string.Join("_", key.Split(Path.GetInvalidFileNameChars())) + ".json");
    }
}
