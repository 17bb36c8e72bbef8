/*
 * Code-behind for a Xamarin.Forms page whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPAHSView : ContentPage
    {
        public ChiTietPAHSView()
        {
            // Loads the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
