/*
 * Xamarin.Forms page whose content is declared in its paired XAML file, with no code-behind logic
 * beyond loading it.
 */
using JalleVia.ViewModels;
using JalleVia.Views.VPTT.ThongKe;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.ThongKe
{
    public partial class ThongKeViPhamView : ContentPage
    {
        public ThongKeViPhamView()
        {
            // Generated call that builds the controls declared in the XAML; without it the page
            // would stay empty.
            InitializeComponent();
        }
    }
}
