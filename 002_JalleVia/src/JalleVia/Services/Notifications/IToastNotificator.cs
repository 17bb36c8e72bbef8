/*
 * Declares a notifier that shows INotificationOptions either awaited as a Task or through a
 * callback, lists and cancels delivered notifications, and accepts system events as untyped
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Services.Notifications
{
    public interface IToastNotificator
    {
        Task<NotificationResult> Notify(INotificationOptions options);

        void Notify(Action<NotificationResult> callback, INotificationOptions options);

        Task<IList<Notification>> GetDeliveredNotifications();

        void CancelAllDelivered();

        void SystemEvent(object args);

        void NotificationTypeUpdate(bool isNotify);
    }

    /// <summary>
    /// Values are distinct powers of two, so they can be combined bitwise; for example Clicked |
    /// Dismissed equals 6.
    /// </summary>
    public enum NotificationAction
    {
        Timeout = 1,
        Clicked = 2,
        Dismissed = 4,
        ApplicationHidden = 8,
        Failed = 16,
        NotApplicable = 32
    }
}
