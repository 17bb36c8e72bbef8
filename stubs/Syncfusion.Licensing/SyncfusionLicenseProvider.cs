// Stand-in for Syncfusion.Licensing: a licence check. The key it is given is neither kept nor checked; no key
// is made here and nothing validates one, so the app stays unlicensed and the controls run as they do unlicensed.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey) { }
    }
}
