/*
 * Describes one notification request: text, avatar, view and dismiss labels (the only settable
 * members), an optional delay time, custom string arguments, and Android and iOS options.
 */
using System;
using System.Collections.Generic;

namespace JalleVia.Services.Notifications
{
    public interface INotificationOptions
    {
        string Title { get; }
        string Body { get; }
        string Avatar { get; }
        bool IsClickable { get; }
        string ViewText { get; set; }
        string DismissText { get; set; }
        bool ClearFromHistory { get; }
        DateTime? DelayUntil { get; }
        IDictionary<string, string> CustomArgs { get; }
        IAndroidOptions AndroidOptions { get; }
        IiOSOptions iOSOptions { get; }
        bool AllowTapInNotificationCenter { get; }
    }
}
