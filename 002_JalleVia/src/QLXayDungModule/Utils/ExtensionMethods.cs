using System;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Extension methods the module shares.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// The enum value named by the text, e.g. a notification's key "ThamDinh"; the case of the
        /// letters doesn't matter. Text that names no value throws, as Enum.Parse does.
        /// </summary>
        public static T ParseEnum<T>(this string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
