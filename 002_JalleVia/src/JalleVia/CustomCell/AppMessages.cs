namespace JalleVia.CustomCell
{
    /// <summary>
    /// MessagingCenter keys of the delete request a message row sends: for a private chat, a group
    /// chat and a work chat.
    /// </summary>
    public enum AppMessages
    {
        Ms_Delete,
        Ms_Delete_Room,
        Ms_Delete_CV
    }
}
