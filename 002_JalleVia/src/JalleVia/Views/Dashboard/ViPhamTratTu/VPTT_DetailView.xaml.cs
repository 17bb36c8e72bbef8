/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ViPhamTratTu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_DetailView : ContentPage
    {
        public VPTT_DetailView()
        {
            // Loads the XAML-defined controls; named elements stay null before this runs.
            InitializeComponent();
        }
    }
}
