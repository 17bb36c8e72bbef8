/*
 * Code-behind for a Xamarin.Forms page that broadcasts a "DateChange" message whenever either date
 * picker changes, and shows or hides the tknc element to match a switch.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoSauXuLyView : ContentPage
    {
        public BaoCaoSauXuLyView()
        {
            InitializeComponent();
            tungay.DateSelected += Tungay_DateSelected;
            // Both pickers share one handler, so changing either date sends the same message.
            denngay.DateSelected += Tungay_DateSelected;
        }

        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The message's sender is an empty string and it carries no date values.
            MessagingCenter.Send<string>("", "DateChange");
        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            Switch swich = (Switch)sender;
            // Visibility follows the switch's current state.
            tknc.IsVisible = swich.IsToggled;
        }
    }
}
