/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.BaoCaoViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPhamAddView : ContentPage
    {
        public ViPhamAddView()
        {
            // Loads the XAML-defined controls; the page is empty without this call.
            InitializeComponent();
        }
    }
}
