// Stand-in for Xam.Plugin.Connectivity: the phone stand-in runs on this machine's network, which the
// services stand-in answers on.
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public bool IsConnected => true;
    }
}
