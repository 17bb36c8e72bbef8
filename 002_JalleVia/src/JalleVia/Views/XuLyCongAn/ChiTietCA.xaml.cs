/*
 * Code-behind for a Xamarin.Forms page whose layout is XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyCongAn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietCA : ContentPage
    {
        public ChiTietCA()
        {
            // Builds the XAML controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
