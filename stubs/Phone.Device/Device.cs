// Phone stand-in, device side: what the device stand-ins (Essentials, the plugins, the dialogs) share
// with the phone stand-in's text screen. The phone stand-in (stubs/Phone) sets the handlers; with none
// set, notices go to standard output and questions are answered with an empty line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Phone.Device
{
    /// <summary>What the device shows beside the app's page: toasts, loading, shared text, calls, launches.</summary>
    public static class Screen
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, string> open = new Dictionary<string, string>();

        /// <summary>Raised for each notice: kind (toast, share, launch, call, mail, clipboard, ...) and its text.</summary>
        public static event Action<string, string> Noticed;

        /// <summary>Answers a question the device asks on the screen (a file path, ...); set by the phone stand-in.</summary>
        public static Func<string, Task<string>> Asker;

        /// <summary>Shows a one-off notice.</summary>
        public static void Notice(string kind, string text)
        {
            var handler = Noticed;
            if (handler != null) handler(kind, text);
            else Console.WriteLine("[" + kind + "] " + text);
        }

        /// <summary>Shows a notice that stays until <see cref="Close"/> (a loading indicator).</summary>
        public static void Open(string kind, string text)
        {
            lock (gate) open[kind] = text ?? "";
            Notice(kind, text);
        }

        public static void Close(string kind)
        {
            lock (gate) open.Remove(kind);
        }

        /// <summary>The notices that are open now, by kind.</summary>
        public static IDictionary<string, string> OpenNotices
        {
            get { lock (gate) return new Dictionary<string, string>(open); }
        }

        /// <summary>Asks the user for a line of text on the screen.</summary>
        public static Task<string> Ask(string prompt)
        {
            var asker = Asker;
            return asker != null ? asker(prompt) : Task.FromResult("");
        }
    }

    /// <summary>Where the device keeps its files, and the settings the phone stand-in is started with.</summary>
    public static class Storage
    {
        /// <summary>PHONE_HOME, else ~/.jallevia-phone; created on first use.</summary>
        public static string Folder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("PHONE_HOME");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jallevia-phone");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>A file in the device folder (sub-folders created).</summary>
        public static string PathOf(params string[] parts)
        {
            var all = new string[parts.Length + 1];
            all[0] = Folder;
            Array.Copy(parts, 0, all, 1, parts.Length);
            var path = Path.Combine(all);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        /// <summary>The device's position from PHONE_LOCATION ("lat,lng"), else the district office.</summary>
        public static (double Latitude, double Longitude) Location
        {
            get
            {
                var text = Environment.GetEnvironmentVariable("PHONE_LOCATION") ?? "10.7769,106.7009";
                var parts = text.Split(',');
                return (double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                        double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
