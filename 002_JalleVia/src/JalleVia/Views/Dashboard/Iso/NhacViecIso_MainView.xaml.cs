/*
 * Xamarin.Forms page whose constructor only loads its XAML-compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhacViecIso_MainView : ContentPage
    {
        public NhacViecIso_MainView()
        {
            // Creates the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
