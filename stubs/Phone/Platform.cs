// Phone stand-in: what Xamarin.Forms' Android platform (Forms.Init in MainActivity) gives the app: the main
// (UI) thread with its loop and timers, Device.PlatformServices, Device.Info and the system resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>The UI thread: runs posted work and timers in order, as Android's main looper does.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<(DateTime Due, TimeSpan Interval, Func<bool> Callback)> timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        int operations;
        bool running, stopped;
        DateTime lastWork = DateTime.UtcNow;

        /// <summary>An exception that escaped the app's code on the UI thread (a crash on a phone).</summary>
        public event Action<Exception> Crashed;

        public Thread Thread { get; }

        public MainLoop()
        {
            Thread = new Thread(Run) { Name = "main", IsBackground = true };
            Thread.Start();
        }

        public bool OnThread => Thread.CurrentThread == Thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate) { queue.Enqueue((d, state)); Monitor.PulseAll(gate); }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnThread) { d(state); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Runs a function on the UI thread and returns its result.</summary>
        public T Invoke<T>(Func<T> function)
        {
            T result = default(T);
            Send(_ => result = function(), null);
            return result;
        }

        public override SynchronizationContext CreateCopy() => this;

        // async void methods (event handlers, commands, OnAppearing) count themselves here while they run.
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate) { timers.Add((DateTime.UtcNow + interval, interval, callback)); Monitor.PulseAll(gate); }
        }

        public void Stop()
        {
            lock (gate) { stopped = true; Monitor.PulseAll(gate); }
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work = null;
                lock (gate)
                {
                    while (work == null)
                    {
                        if (stopped) return;
                        var now = DateTime.UtcNow;
                        if (queue.Count > 0)
                        {
                            var (callback, state) = queue.Dequeue();
                            work = () => callback(state);
                            break;
                        }
                        var due = timers.Select((t, i) => (t, i)).Where(x => x.t.Due <= now).Select(x => (int?)x.i).FirstOrDefault();
                        if (due != null)
                        {
                            var timer = timers[due.Value];
                            timers.RemoveAt(due.Value);
                            work = () => { if (timer.Callback()) StartTimer(timer.Interval, timer.Callback); };
                            break;
                        }
                        var next = timers.Count == 0 ? TimeSpan.FromMilliseconds(-1) : timers.Min(t => t.Due) - now;
                        if (next < TimeSpan.Zero && timers.Count > 0) next = TimeSpan.Zero;
                        Monitor.Wait(gate, next);
                    }
                    running = true;
                }
                try { work(); }
                catch (Exception e) { Crashed?.Invoke(e); }
                finally { lock (gate) { running = false; lastWork = DateTime.UtcNow; } }
            }
        }

        /// <summary>Waits until the app settles: nothing queued and nothing run for a quiet moment, with no
        /// async handler still running (or one waiting for the user) and nothing loading; a handler that
        /// waits on something else settles after a longer quiet; at most <paramref name="limit"/>.</summary>
        public void Settle(Func<bool> waitingForUser, Func<bool> loading, TimeSpan limit)
        {
            var start = DateTime.UtcNow;
            while (DateTime.UtcNow - start < limit)
            {
                Thread.Sleep(15);
                bool idle;
                TimeSpan quiet;
                lock (gate) { idle = queue.Count == 0 && !running; quiet = DateTime.UtcNow - lastWork; }
                if (!idle) continue;
                if (quiet >= TimeSpan.FromMilliseconds(80) && (Volatile.Read(ref operations) <= 0 && !loading() || waitingForUser())) return;
                if (quiet >= TimeSpan.FromSeconds(3)) return;
            }
        }
    }

    /// <summary>Device.PlatformServices as the Android platform gives them, on the stand-in's main loop.</summary>
    sealed class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;

        public PlatformServices(MainLoop loop) { this.loop = loop; }

        public bool IsInvokeRequired => !loop.OnThread;
        public string RuntimePlatform => Xamarin.Forms.Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
        public Ticker CreateTicker() => new LoopTicker(loop);

        // The app's own assemblies and the packages it loaded, as DependencyService and the XAML loader scan them.
        public Assembly[] GetAssemblies()
        {
            var context = AssemblyLoadContext.GetLoadContext(typeof(PlatformServices).Assembly);
            return (context ?? AssemblyLoadContext.Default).Assemblies.ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // Android's sizes in dp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        public void OpenUriAction(Uri uri) => Phone.Device.Screen.Notice("open", uri.ToString());

        public void QuitApplication() => Phone.Device.Screen.Notice("quit", "the app closed itself");

        // Nothing is drawn: a view measures as its requested size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));
    }

    /// <summary>The app's private storage (Forms keeps its image cache there): a folder in the device folder.</summary>
    sealed class AppStorage : IIsolatedStorageFile
    {
        static string PathOf(string path) => Path.Combine(Phone.Device.Storage.Folder, "isolated", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(PathOf(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
    }

    /// <summary>Animation frames every 16 ms on the main loop while an animation runs.</summary>
    sealed class LoopTicker : Ticker
    {
        readonly MainLoop loop;
        bool enabled;

        public LoopTicker(MainLoop loop) { this.loop = loop; }

        protected override void EnableTimer()
        {
            enabled = true;
            loop.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (enabled) SendSignals(); return enabled; });
        }

        protected override void DisableTimer() => enabled = false;
    }

    /// <summary>A 360 x 640 dp phone at 3x.</summary>
    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>The platform's system styles; none are drawn here.</summary>
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
