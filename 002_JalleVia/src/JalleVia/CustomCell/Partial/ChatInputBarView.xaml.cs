/*
 * Shows a chat input bar whose message editor grows with its text but is held at 100 units tall,
 * and passes file-button clicks and editor focus to the owner as events. The constructor hooks the
 * editor after InitializeComponent, because TextMessage exists only from then on. Both the text
 * and property handlers clamp the height.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatInputBarView : ContentView
    {
        public event EventHandler ChooseFile;
        public event EventHandler HideModalFile;

        public ChatInputBarView()
        {
            InitializeComponent();
            TextMessage.TextChanged += TextMessage_TextChanged;
            TextMessage.PropertyChanged += TextMessage_PropertyChanged;
            TextMessage.Focused += TextMessage_Focused;
        }

        private void TextMessage_Focused(object sender, FocusEventArgs e)
        {
            HideModalFile(sender, e);
        }

        private void TextMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When either the old or the new text is null, all resizing is skipped, including the
            // reset below.
            if (e.OldTextValue == null || e.NewTextValue == null)
                return;

            int OldValueLength = e.OldTextValue.Length;
            int NewValueLength = e.NewTextValue.Length;

            //kiem tra neu editor khong co text thi reset lai height = -1 de auto size
            if (string.IsNullOrEmpty(TextMessage.Text))
            {
                TextMessage.HeightRequest = -1;
                return;
            }

            if (TextMessage.Height <= 100)
            {
                // At exactly 100, a longer text pins the request at 100, while a shorter one keeps
                // the current request.
                if (TextMessage.Height == 100 && NewValueLength > OldValueLength)
                    TextMessage.HeightRequest = 100;
            }
            else
                TextMessage.HeightRequest = 100;
        }

        private void TextMessage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on any property change, such as a layout pass, so growth past 100 is clamped
            // even without a text edit.
            if (TextMessage.Height > 100)
                TextMessage.HeightRequest = 100;
        }

        private void btnChonfile_Clicked(object sender, EventArgs e)
        {
            // Forwards the button's sender and args unchanged.
            ChooseFile(sender, e);
        }
    }
}
