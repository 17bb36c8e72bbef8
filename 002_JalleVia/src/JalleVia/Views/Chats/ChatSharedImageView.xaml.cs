/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatSharedImageView : ContentPage
    {
        public ChatSharedImageView()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
