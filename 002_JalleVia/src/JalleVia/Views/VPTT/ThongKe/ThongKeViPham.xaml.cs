/*
 * Code-behind for a XAML content page; it builds the page from compiled markup and adds no logic
 * of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

using CarouselView.FormsPlugin.Abstractions;

using JalleVia.Views.VPTT.ThongKe;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JalleVia.Views.VPTT.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeViPham : ContentPage
    {
        public ThongKeViPham()
        {
            // Controls named in the XAML are null until this call returns.
            InitializeComponent();
        }
    }
}
