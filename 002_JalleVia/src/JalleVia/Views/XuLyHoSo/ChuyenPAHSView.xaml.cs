/*
 * Xamarin.Forms page whose layout comes entirely from its XAML markup, compiled at build time.
 */
using JalleVia.ViewModels.XuLyHoSo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChuyenPAHSView : ContentPage
    {
        public ChuyenPAHSView()
        {
            // Loads the XAML-declared controls; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
