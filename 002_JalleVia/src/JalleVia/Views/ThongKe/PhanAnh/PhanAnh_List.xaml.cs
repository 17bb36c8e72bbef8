/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.PhanAnh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanAnh_List : ContentPage
    {
        public PhanAnh_List()
        {
            // Builds the XAML-defined controls, which stay unset until this runs.
            InitializeComponent();
        }
    }
}
