/*
 * Hosts the chat entry box, relays its focus and a button click to the page through three events,
 * and keeps the box from growing past 100 units tall. The TextChanged and PropertyChanged handlers
 * share that cap: one switches HeightRequest between 100 and -1, and the other clamps whenever
 * Height exceeds 100.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout.CustomCell.Partial
{
    public partial class ChatInputBarView : ContentView
    {
        public event EventHandler ChooseFile;

        public event EventHandler HideModalFile;

        public event EventHandler EntryFocus;

        public ChatInputBarView()
        {
            InitializeComponent();
            TextMessage.TextChanged += TextMessage_TextChanged;
            TextMessage.PropertyChanged += TextMessage_PropertyChanged;
            TextMessage.Focused += TextMessage_Focused;
        }

        void TextMessage_Focused(object sender, FocusEventArgs e)
        {
            // Invoke is called without a null check, so HideModalFile and EntryFocus both need a
            // subscriber before the box takes focus, or this throws NullReferenceException.
            HideModalFile.Invoke(sender, e);
            EntryFocus.Invoke(sender, e);
        }

        void TextMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.OldTextValue == null || e.NewTextValue == null)
                return;
            var oldTextLen = e.OldTextValue.Length;
            var newTextLen = e.NewTextValue.Length;

            // -1 clears the request so the entry sizes to its text. At exactly 100, growing text
            // keeps the cap, while deleting text (length 40 to 39) releases it so the box can
            // shrink.
            if (TextMessage.Height <= 100)
            {
                if (TextMessage.Height == 100)
                {
                    if (newTextLen > oldTextLen)
                    {
                        TextMessage.HeightRequest = 100;
                    }
                    else
                        TextMessage.HeightRequest = -1;
                }
                else
                    TextMessage.HeightRequest = -1;
            }
            else
                TextMessage.HeightRequest = 100;
        }

        void TextMessage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (TextMessage.Height > 100)
            {
                TextMessage.HeightRequest = 100;
            }
        }

        void btnChonfile_Clicked(object sender, EventArgs e)
        {
            // ChooseFile also needs a subscriber, or the click throws NullReferenceException.
            ChooseFile.Invoke(sender, e);
        }
    }
}
