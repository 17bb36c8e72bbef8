// Phone stand-in: the entry point, as the phone's launcher starting MainActivity. Reads touches, one a line,
// from standard input and prints each command and the screen after it (see README "Start").
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args) => Run(NewApp, Console.In, Console.Out);

        /// <summary>
        /// MainActivity's part: the phone's culture, the caches' database path in the app's folder, the platform's media
        /// picker in the app's container (the chat view models take it), then LoadApplication(new App()).
        /// </summary>
        public static Application NewApp()
        {
            // The phone's language and region: a district office's phone is set to Vietnamese.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("vi-VN");
            JalleVia.App.sqlitepath = Phone.Device.Storage.PathOf("jallevia.db3");
            JalleVia.ServiceLocator.Instance.Register<JalleVia.Interfaces.IMultiMediaPickerService, MediaPicker>();
            return new JalleVia.App();
        }

        public static int Run(Func<Application> makeApp, TextReader input, TextWriter output)
        {
            using (var host = new Host(makeApp))
            {
                output.WriteLine(host.Start());
                string line;
                while (!host.Quit && (line = input.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    output.WriteLine("> " + line.Trim());
                    if (line.TrimStart().StartsWith("//")) continue;
                    output.WriteLine(host.Do(line));
                }
                return host.Crashes.Count == 0 ? 0 : 1;
            }
        }
    }
}
