namespace JalleVia.Views.Chats
{
    // ChatingPrivatedView names the chat row selector under JalleVia.Views.Chats; it is the
    // selector of JalleVia.CustomLayout.CustomCell.
    internal class ChatTemplateSelector : JalleVia.CustomLayout.CustomCell.ChatTemplateSelector { }
}
