/*
 * Code-behind for a XAML page whose constructor only loads its compiled markup.
 */
using JalleVia.Helpers;
using JalleVia.Services;
using JalleVia.Services.MediaView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatModalImage : ContentPage
    {
        public ChatModalImage()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
