namespace JalleVia.Services.Notifications
{
    /// <summary>
    /// What the user did with a notification or snackbar, handed to its callback.
    /// </summary>
    public class NotificationResult
    {
        public NotificationAction Action { get; set; }
    }

    /// <summary>
    /// A notification still shown in the notification center.
    /// </summary>
    public class Notification
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }
}
