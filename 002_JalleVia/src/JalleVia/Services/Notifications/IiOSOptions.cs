/*
 * Carries an iOS badge count and a flag for whether to set it; both are read-only.
 */
namespace JalleVia.Services.Notifications
{
    public interface IiOSOptions
    {
        bool SetBadgeCount { get; }
        int BadgeCount { get; }
    }
}
