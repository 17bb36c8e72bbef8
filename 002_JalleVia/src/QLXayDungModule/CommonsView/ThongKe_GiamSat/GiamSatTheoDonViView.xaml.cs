/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_GiamSat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiamSatTheoDonViView : ContentPage
    {
        public GiamSatTheoDonViView()
        {
            // Builds the XAML-declared controls; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
