/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.NhacViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietNhacViec_LC : ContentPage
    {
        public ChiTietNhacViec_LC()
        {
            // Without this call the controls declared in the XAML are never created.
            InitializeComponent();
        }
    }
}
