// The tests' phone: the phone stand-in (stubs/Phone, Phone.Host) with the app started on it, as
// `stubs/start` starts it, but in-process. Xamarin.Forms and the app keep their state in statics, so each
// PhoneApp loads the app, Forms and the stand-ins afresh in a load context of its own, with a new empty
// device folder (PHONE_HOME): every test starts from a newly installed app, as a user would. PHONE_HOME is
// the process's, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace JalleVia.Tests
{
    public sealed class PhoneApp : IDisposable
    {
        sealed class Context : AssemblyLoadContext
        {
            readonly string folder;

            public Context(string folder) : base("phone", isCollectible: true) { this.folder = folder; }

            // Everything but the framework comes anew from the tests' folder.
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        readonly Context context;
        readonly object host;
        readonly Type type;
        readonly string home;

        PhoneApp()
        {
            home = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("PHONE_HOME", home);
            var folder = Path.GetDirectoryName(typeof(PhoneApp).Assembly.Location);
            context = new Context(folder);
            var phone = context.LoadFromAssemblyPath(Path.Combine(folder, "Phone.dll"));
            type = phone.GetType("Phone.Host", true);
            var newApp = phone.GetType("Phone.Program", true).GetMethod("NewApp");
            host = Activator.CreateInstance(type, Delegate.CreateDelegate(typeof(Func<>).MakeGenericType(newApp.ReturnType), newApp));
        }

        /// <summary>Installs and starts the app; the first screen is then in <see cref="Screen"/>.</summary>
        public static PhoneApp Start()
        {
            var phone = new PhoneApp();
            phone.Call("Start");
            return phone;
        }

        object Call(string method, params object[] arguments) => type.GetMethod(method).Invoke(host, arguments);

        /// <summary>The screen as last drawn (see README "Start" for its lines).</summary>
        public string Screen => (string)type.GetProperty("Screen").GetValue(host);

        /// <summary>Runs one input line (tap, type, pick, enter, back, menu, refresh, scroll, notify, or a
        /// dialog's answer) and returns the screen once the app settles.</summary>
        public string Do(string command) => (string)Call("Do", command);

        /// <summary>Logs in with the seed user's activation code and returns the home page once it shows.</summary>
        public string LogIn(string user, string code)
        {
            Do("type Tên đăng nhập = " + user);
            Do("tap Đăng nhập");
            Do("type Mã xác thực = " + code);
            Do("tap Gửi");
            return WaitFor("[Dashboard_MainView]");
        }

        /// <summary>Takes a photo with the camera button numbered on the screen.</summary>
        public void Photo(string button)
        {
            Assert.Contains("action sheet: Chọn chức năng", Do("tap " + button));
            Assert.Contains("camera: ", Do("Chụp hình"));
        }

        /// <summary>The number of what the first line with the row's text shows ("[Thẩm định]", "image", ...).</summary>
        public static string In(string screen, string row, string what) =>
            Regex.Match(screen.Split('\n').First(l => l.Contains(row)), @"(#\d+) \[?" + Regex.Escape(what)).Groups[1].Value;

        /// <summary>Redraws until the screen contains the text (or the time runs out) and returns it.</summary>
        public string WaitFor(string text, int seconds = 10) => (string)Call("WaitFor", text, TimeSpan.FromSeconds(seconds));

        /// <summary>The number of exceptions that escaped the app (each would crash a phone).</summary>
        public int Crashes => ((System.Collections.ICollection)type.GetProperty("Crashes").GetValue(host)).Count;

        public void Dispose()
        {
            ((IDisposable)host).Dispose();
            context.Unload();
            try { Directory.Delete(home, true); } catch (IOException) { }
        }
    }
}
