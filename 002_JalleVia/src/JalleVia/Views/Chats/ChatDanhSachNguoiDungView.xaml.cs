/*
 * Code-behind for a Xamarin.Forms page with build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatDanhSachNguoiDungView : ContentPage
    {
        public ChatDanhSachNguoiDungView()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
