// Stand-in for Xam.Plugin.Geolocator: the position is the phone stand-in's device location setting
// (Phone.Device.Storage.Location).
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    class GeolocatorImplementation : IGeolocator
    {
        public double DesiredAccuracy { get; set; } = 100;

        /// <summary>
        /// The timeout argument is ignored in this stub, while the plugin stops waiting for a
        /// position once it passes.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var (latitude, longitude) = Phone.Device.Storage.Location;
            return Task.FromResult(new Position { Latitude = latitude, Longitude = longitude });
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        /// <summary>In metres.</summary>
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
