/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatSuaNhomView : ContentPage
    {
        public ChatSuaNhomView()
        {
            // Builds the controls declared in the XAML; without it the page is blank.
            InitializeComponent();
        }
    }
}
