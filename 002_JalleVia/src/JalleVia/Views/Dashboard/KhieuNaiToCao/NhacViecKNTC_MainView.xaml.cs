/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML, with no added behaviour.
 */
using JalleVia.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.KhieuNaiToCao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhacViecKNTC_MainView : ContentPage
    {
        public NhacViecKNTC_MainView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
