/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using JalleVia.ViewModels.VPTT.TraCuu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.TraCuu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietViPhamView : ContentPage
    {
        public ChiTietViPhamView()
        {
            // Loads the paired XAML markup; named elements are unset before this call.
            InitializeComponent();
        }
    }
}
