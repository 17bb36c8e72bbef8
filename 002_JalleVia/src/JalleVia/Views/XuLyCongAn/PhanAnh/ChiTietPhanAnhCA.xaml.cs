/*
 * Xamarin.Forms page code-behind whose layout comes from its XAML, compiled at build time.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyCongAn.PhanAnh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPhanAnhCA : ContentPage
    {
        public ChiTietPhanAnhCA()
        {
            // Builds the controls declared in the XAML; the page stays empty without this call.
            InitializeComponent();
        }
    }
}
