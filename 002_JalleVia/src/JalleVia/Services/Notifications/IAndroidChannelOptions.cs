/*
 * Describes Android notification channel settings: name, description, and whether vibration and a
 * badge are enabled.
 */
namespace JalleVia.Services.Notifications
{
    public interface IAndroidChannelOptions
    {
        string Name { get; set; }
        string Description { get; set; }
        bool EnableVibration { get; set; }
        bool ShowBadge { get; set; }
    }
}
