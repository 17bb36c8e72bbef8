/*
 * Opens the platform app settings and reports success as a bool.
 */
namespace JalleVia.Interfaces
{
    public interface ISettingServices
    {
        bool OpenAppSettings();
    }
}
