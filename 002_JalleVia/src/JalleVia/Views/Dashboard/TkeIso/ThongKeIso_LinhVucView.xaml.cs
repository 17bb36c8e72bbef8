/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.TkeIso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeIso_LinhVucView : ContentPage
    {
        public ThongKeIso_LinhVucView()
        {
            // Builds the XAML-declared controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
