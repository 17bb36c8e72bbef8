/*
 * Code-behind for a XAML page; the constructor only builds the markup, adding no behavior.
 */
using JalleVia.Converters;
using JalleVia.CustomLayout.Shimmer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.TraCuu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietViPham : ContentPage
    {
        public ChiTietViPham()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
