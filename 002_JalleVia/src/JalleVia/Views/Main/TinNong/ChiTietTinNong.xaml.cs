/*
 * Xamarin.Forms page code-behind whose XAML layout is compiled at build time and loaded by the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TinNong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietTinNong : ContentPage
    {
        public ChiTietTinNong()
        {
            // Builds the controls declared in the paired XAML, so named elements exist only after
            // this call.
            InitializeComponent();
        }
    }
}
