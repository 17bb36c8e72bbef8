using Newtonsoft.Json;
using System.Collections.Generic;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Reads a service reply: an empty or "null" reply gives an empty list or default(T).
    /// </summary>
    public static class JsonConvertCommand<T>
    {
        public static List<T> JsonToList(string json)
        {
            if (string.IsNullOrEmpty(json) || json == "null")
                return new List<T>();
            return JsonConvert.DeserializeObject<List<T>>(json) ?? new List<T>();
        }

        public static T JsonToItem(string json)
        {
            if (string.IsNullOrEmpty(json) || json == "null")
                return default(T);
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
