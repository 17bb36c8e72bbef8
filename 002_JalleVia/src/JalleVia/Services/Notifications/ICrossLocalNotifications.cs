/*
 * Exposes one ILocalNotifications instance, the single member through which callers reach local
 * notification operations.
 */
using JalleVia.Services.Notifications;

namespace JalleVia.Services.Notifications
{
    public interface ICrossLocalNotifications
	{
        ILocalNotifications LocalNotifyManager { get; }
	}
}
