/*
 * Builds the compiled XAML page and sets the placeholder text on one of its pickers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CapNhatViPhamView : ContentPage
    {
        public CapNhatViPhamView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named picker this line uses.
            DmLoaiViPhamPicker.PlaceholderText = "Chọn loại vi phạm";
        }
    }
}
