/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TheoUserView : ContentPage
    {
        public GiaoViec_TheoUserView()
        {
            // Builds the XAML layout; must run before any named element is used.
            InitializeComponent();
        }
    }
}
