/*
 * Page code-behind: picking a date in either picker broadcasts a "DateChange" message, and
 * toggling a switch shows or hides the tknc element.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.TraCuu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinRacListView : ContentPage
    {
        public TinRacListView()
        {
            InitializeComponent();
            tungay.DateSelected += Tungay_DateSelected;
            denngay.DateSelected += Tungay_DateSelected;
        }
        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The message carries an empty string as sender, so only subscribers registered for
            // string messages named "DateChange" receive it.
            MessagingCenter.Send<string>("", "DateChange");
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            Switch _switch = (Switch)sender;
            if (_switch != null)
            {
                bool isOn = _switch.IsToggled;
                tknc.IsVisible = isOn;
            }

        }
    }
}
