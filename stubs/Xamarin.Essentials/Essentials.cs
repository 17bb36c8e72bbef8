// Stand-in for Xamarin.Essentials (its device calls throw off a phone): only the members the app calls,
// answering as the phone stand-in's device does (Phone.Device): shares and launches are shown on its
// screen, the network is this machine's, the position comes from the device's location setting, the
// secure store is a file of its own in the device folder.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Phone.Device;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        /// <summary>The phone stand-in runs on this machine's network, which the services stand-in answers on.</summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;

        /// <summary>Never raised: this machine's network does not come and go while the app runs.</summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Screen.Notice("share", string.IsNullOrEmpty(request.Title) ? request.Text : request.Title + ": " + request.Text);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Screen.Notice("launch", uri);
            return Task.CompletedTask;
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) => DesiredAccuracy = accuracy;
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Default));

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var (latitude, longitude) = Storage.Location;
            return Task.FromResult(new Location(latitude, longitude));
        }
    }

    public static class Permissions
    {
        /// <summary>The phone stand-in's user has allowed what the app asks for.</summary>
        public abstract class BasePermission
        {
            public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class LocationWhenInUse : BasePermission { }
    }

    /// <summary>
    /// The phone's secure store (Android's keystore-backed store, iOS's keychain): values kept by key
    /// apart from the settings, in securestorage.json in the device folder (Phone.Device.Storage), so
    /// they outlive a restart as on a phone.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string FilePath => Storage.PathOf("securestorage.json");

        /// <summary>The value kept under the key; null when there is none.</summary>
        public static Task<string> GetAsync(string key)
        {
            lock (gate) return Task.FromResult((string)Load()[key]);
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var store = Load();
                store[key] = value;
                File.WriteAllText(FilePath, store.ToString(Formatting.Indented));
            }
            return Task.CompletedTask;
        }

        /// <summary>Removes the key's value; false when there was none.</summary>
        public static bool Remove(string key)
        {
            lock (gate)
            {
                var store = Load();
                if (!store.Remove(key)) return false;
                File.WriteAllText(FilePath, store.ToString(Formatting.Indented));
                return true;
            }
        }

        static JObject Load() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
    }

    public static class VersionTracking
    {
        /// <summary>The version of the program that runs the app (the phone stand-in), as an installed app reports its own.</summary>
        public static string CurrentVersion => (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version.ToString();
    }
}
