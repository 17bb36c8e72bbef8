/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatTaoNhomView : ContentPage
    {
        public ChatTaoNhomView()
        {
            // Creates the XAML-declared controls, so it must run before using them.
            InitializeComponent();
        }
    }
}
