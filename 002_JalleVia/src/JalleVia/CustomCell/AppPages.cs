namespace JalleVia.CustomCell
{
    /// <summary>
    /// The chat pages a message row can sit on, by their class names; a row sends its delete
    /// request under the key (AppMessages) of the page on top.
    /// </summary>
    public enum AppPages
    {
        ChatingPrivatedView,
        ChatNhomCaNhan,
        ChatCongViec
    }
}
