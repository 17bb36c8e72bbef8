/*
 * Code-behind for a XAML page that shows or hides the tknc element whenever a Switch wired to this
 * handler is toggled.
 */
using JalleVia.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.ProgressBar;

namespace JalleVia.Views.VPTT.TraCuu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachQuanTamView : ContentPage
    {      
        public DanhSachQuanTamView()
        {
            InitializeComponent();            
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // The direct cast throws InvalidCastException if this handler is attached to anything
            // other than a Switch.
            var switchCell = (Switch)sender;
            tknc.IsVisible = switchCell.IsToggled;
        }
    }
}
