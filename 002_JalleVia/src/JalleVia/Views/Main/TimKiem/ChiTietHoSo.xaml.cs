/*
 * Xamarin.Forms page whose content is defined entirely by its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietHoSo : ContentPage
    {
        public ChiTietHoSo()
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
