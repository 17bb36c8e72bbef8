/*
 * Xamarin.Forms page built entirely from its paired XAML, compiled at build time, with no added
 * behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichSuPhanAnhView : ContentPage
    {
        public LichSuPhanAnhView()
        {
            // Loads the XAML-defined controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
