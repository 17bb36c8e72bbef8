using System;
using System.Collections.Generic;
using System.Linq;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// The module's helpers for calling its services: parameters go out as a dictionary of their
    /// public properties, and keys read from notifications become enum values.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Name (case ignored) or number of a member; anything else gives default(T), for the
        /// notification kinds KeyNotification.None.
        /// </summary>
        public static T ParseEnum<T>(this string value) where T : struct
        {
            return Enum.TryParse(value, true, out T result) ? result : default(T);
        }

        public static Dictionary<string, object> ToDictionaryStringObject(this object source)
        {
            return source.GetType().GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(source));
        }
    }
}
