/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBanChuyen : ContentPage
    {
        public LapBienBanChuyen()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
