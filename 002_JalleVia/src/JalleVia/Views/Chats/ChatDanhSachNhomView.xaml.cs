/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatDanhSachNhomView : ContentPage
    {
        public ChatDanhSachNhomView()
        {
            // Without this call, none of the XAML-declared controls are created.
            InitializeComponent();
        }
    }
}
