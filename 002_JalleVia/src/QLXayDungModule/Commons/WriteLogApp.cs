using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Logs an exception caught in a screen of the module with the class and method it came from,
    /// and reports it the way the rest of the app does (Crashes.TrackError).
    /// </summary>
    public static class WriteLogApp
    {
        public static void ExceptionLog(this Exception ex, string className, string methodName = null)
        {
            Debug.WriteLine($"{className}.{methodName}: {ex}");
            Crashes.TrackError(ex, new Dictionary<string, string>
            {
                { "Class", className },
                { "Method", methodName }
            });
        }
    }
}
