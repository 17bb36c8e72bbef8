/*
 * Declares local notification entry points carrying a title, body and string key-value data;
 * PushNotify can be scheduled and can report a NotificationResult to a callback, while
 * PushSnackbar overloads vary by avatar and callback.
 */
using System;
using System.Collections.Generic;

namespace JalleVia.Services.Notifications
{
    public interface ILocalNotifications
    {
        /// <summary>
        /// notifyTime is optional and defaults to null when omitted.
        /// </summary>
        void PushNotify(string title, string body, IDictionary<string, string> data, DateTime? notifyTime = null);

        void PushNotify(string title, string body, Action<NotificationResult> callback, IDictionary<string, string> data, DateTime? notifyTime = null);

        void PushSnackbar(string title, string body, string avatar, IDictionary<string, string> data);

        void PushSnackbar(string title, string body, string avatar, Action<NotificationResult> callback, IDictionary<string, string> data = null);

        void PushSnackbar(string title, string body, IDictionary<string, string> data);

        void PushSnackbar(string title, string body, Action<NotificationResult> callback, IDictionary<string, string> data);

        /// <summary>
        /// The flag is named isNotNotify, the inverse sense of isNotify in
        /// IToastNotificator.NotificationTypeUpdate.
        /// </summary>
        void NotificationTypeUpdate(bool isNotNotify);
    }
}
