/*
 * Chooses the list cell for each chat message. The constructor builds eight DataTemplates once, an
 * incoming and an outgoing cell for each message kind, and OnSelectTemplate picks one for every
 * item from its IsIncoming flag and MessageType string. An item with IsIncoming true gets the
 * outgoing cell and false gets the incoming one. MessageType "1", "4" and "2" select the _img,
 * _file and _video pairs, and any other value falls back to the plain text pair.
 */
using JalleVia.Models.Chats;
using JalleVia.CustomCell;
using Xamarin.Forms;

namespace JalleVia.CustomLayout.CustomCell
{
    /// <summary>
    /// Class selects corresponding template for chat item
    /// </summary>
    internal class ChatTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Built once in the constructor and reused for every item, so each call to
        /// OnSelectTemplate returns one of these same eight instances rather than a new template.
        /// </summary>
        readonly DataTemplate incomingDataTemplate, outgoingDataTemplate,
            incomingDataTemplate_img, outgoingDataTemplate_img,
            incomingDataTemplate_file,outgoingDataTemplate_file,
            incomingDataTemplate_video,outgoingDataTemplate_video;

        /// <summary>
        /// init templates.
        /// </summary>
        public ChatTemplateSelector()
        {
            incomingDataTemplate = new DataTemplate(typeof(ChatIncomingViewCell));
            outgoingDataTemplate = new DataTemplate(typeof(ChatOutgoingViewCell));

            incomingDataTemplate_img = new DataTemplate(typeof(ChatIncomingViewCell_Img));
            outgoingDataTemplate_img = new DataTemplate(typeof(ChatOutgoingViewCell_Img));

            incomingDataTemplate_file = new DataTemplate(typeof(ChatIncomingViewCell_file));
            outgoingDataTemplate_file = new DataTemplate(typeof(ChatOutgoingViewCell_file));

            incomingDataTemplate_video = new DataTemplate(typeof(ChatIncomingViewCell_video));
            outgoingDataTemplate_video = new DataTemplate(typeof(ChatOutgoingViewCell_video));
        }

        /// <summary>
        /// select corresponding cell for viewcell
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            ListMessageDetail m = new ListMessageDetail();
            // The cast throws InvalidCastException if the bound item is not a ListMessageDetail,
            // and a null item passes the cast but throws NullReferenceException on the first
            // property read below.
            m = (ListMessageDetail)item;

            if (m.IsIncoming && m.MessageType == "0")
            {
                return outgoingDataTemplate;
            }
            else if (!m.IsIncoming && m.MessageType == "0")
            {
                return incomingDataTemplate;
            }

            else if (m.IsIncoming && m.MessageType == "1")
            {
                return outgoingDataTemplate_img;
            }
            else if (!m.IsIncoming && m.MessageType == "1")
            {
                return incomingDataTemplate_img;
            }

            else if (!m.IsIncoming && m.MessageType == "4")
            {
                return incomingDataTemplate_file;
            }
            else if (m.IsIncoming && m.MessageType == "4")
            {
                return outgoingDataTemplate_file;
            }

            else if (!m.IsIncoming && m.MessageType == "2")
            {
                return incomingDataTemplate_video;
            }
            else if (m.IsIncoming && m.MessageType == "2")
            {
                return outgoingDataTemplate_video;
            }
            else 
            {
                // Example: MessageType "3" with IsIncoming false matches no branch above and gets
                // the plain incoming text cell.
                if (m.IsIncoming)
                    return outgoingDataTemplate;
                else
                    return incomingDataTemplate;
            }
           
        }
    }
}
