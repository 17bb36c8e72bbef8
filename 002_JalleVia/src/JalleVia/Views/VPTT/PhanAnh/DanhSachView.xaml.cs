/*
 * Code-behind for a page where picking a date in either of two pickers broadcasts a "DateChange"
 * message, and a switch shows or hides the tknc element.
 */
using JalleVia.ViewModels;
using Xamarin.Forms;

namespace JalleVia.Views.VPTT.PhanAnh
{
    public partial class DanhSachView : ContentPage
    {
        public DanhSachView()
        {
            InitializeComponent();
            // Both pickers share one handler, so any date change sends the same message.
            tungay.DateSelected += Tungay_DateSelected;
            denngay.DateSelected += Tungay_DateSelected;
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            var s = (Switch)sender;
            // The element is visible exactly while the switch is on.
            tknc.IsVisible = s.IsToggled;
        }

        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Only subscribers to "DateChange" that expect a string sender receive this message.
            MessagingCenter.Send("", "DateChange");
        }
    }
}
