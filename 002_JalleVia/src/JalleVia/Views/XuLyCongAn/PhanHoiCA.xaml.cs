/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time; it adds no
 * behaviour of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyCongAn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanHoiCA : ContentPage
    {
        public PhanHoiCA()
        {
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
