// Stand-in for Microsoft.AppCenter and Microsoft.AppCenter.Crashes: there is no App Center service here, so
// Start records in the log what was started and TrackError writes the error and its properties to standard error.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.Error.WriteLine("[appcenter] started " + string.Join(", ", Array.ConvertAll(services, s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var text = "[error] " + exception;
            if (properties != null)
                foreach (var property in properties)
                    text += Environment.NewLine + "  " + property.Key + " = " + property.Value;
            Console.Error.WriteLine(text);
        }
    }
}
