// Stand-in for Syncfusion.Licensing: a licence check. It keeps the key it is given; no key is made here and
// nothing validates one, so the app stays unlicensed and the controls run as they do unlicensed.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal static string RegisteredKey { get; private set; }

        public static void RegisterLicense(string licenseKey) => RegisteredKey = licenseKey;
    }
}
