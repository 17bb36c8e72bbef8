/*
 * Groups Android notification settings: an optional integer small icon, a hex color string,
 * open-on-tap behavior, and nested channel options.
 */
namespace JalleVia.Services.Notifications
{
    public interface IAndroidOptions
    {
        int? SmallDrawableIcon { get; set; }
        string HexColor { get; set; }
        bool ForceOpenAppOnNotificationTap { get; set; }

        IAndroidChannelOptions ChannelOptions { get; set; }
    }
}
