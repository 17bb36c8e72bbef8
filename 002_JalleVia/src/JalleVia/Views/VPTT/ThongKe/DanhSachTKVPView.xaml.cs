/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using System.ComponentModel;
using JalleVia.ViewModels.VPTT.ThongKe;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.ThongKe
{
        [XamlCompilation(XamlCompilationOptions.Compile)]
        [DesignTimeVisible(false)]

    public partial class DanhSachTKVPView : ContentPage
    {
        public DanhSachTKVPView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    
    
       
    }
}
