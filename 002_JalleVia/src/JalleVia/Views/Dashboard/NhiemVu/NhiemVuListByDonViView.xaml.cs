/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.NhiemVu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhiemVuListByDonViView : ContentPage
    {
        public NhiemVuListByDonViView()
        {
            // Builds the controls declared in XAML before the page is used.
            InitializeComponent();
        }
    }
}
