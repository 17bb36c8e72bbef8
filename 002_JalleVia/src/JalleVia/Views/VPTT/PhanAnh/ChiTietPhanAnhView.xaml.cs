/*
 * Xamarin.Forms page code-behind whose constructor builds the page from its XAML markup.
 */
using JalleVia.Converters.VPTT;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.PhanAnh
{
    public partial class ChiTietPhanAnhView : ContentPage
    {
        public ChiTietPhanAnhView()
        {
            // Builds the XAML-declared controls, so it must run before any code touches them.
            InitializeComponent();
        }
    }
}
