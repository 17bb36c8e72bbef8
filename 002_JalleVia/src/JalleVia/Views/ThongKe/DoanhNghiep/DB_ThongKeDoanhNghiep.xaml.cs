/*
 * Xamarin.Forms view whose content comes entirely from its compiled XAML markup, with no added
 * behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.DoanhNghiep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DB_ThongKeDoanhNghiep : ContentView
    {
        public DB_ThongKeDoanhNghiep()
        {
            // Builds the children declared in XAML; named elements stay null until this runs.
            InitializeComponent();
            
        }


    }
}
