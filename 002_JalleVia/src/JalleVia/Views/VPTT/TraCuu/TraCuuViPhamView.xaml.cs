/*
 * Code-behind for a Xamarin.Forms page that broadcasts a "DateChange" message whenever either date
 * picker changes and shows or hides tknc from a switch.
 */
namespace JalleVia.Views.VPTT.TraCuu
{
    using JalleVia.CustomRenderers;
    using JalleVia.Extensions;
    using JalleVia.InfiniteScrolling;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuViPhamView : ContentPage
    {
        public TraCuuViPhamView()
        {
            InitializeComponent();
            // Both pickers share one handler, so either date change sends the same message.
            tungay.DateSelected += Tungay_DateSelected;
            denngay.DateSelected += Tungay_DateSelected;
        }
        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {

            // The message carries no dates; subscribers must read the pickers themselves.
            MessagingCenter.Send<string>("", "DateChange");
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            var sw = (Switch)sender;
            // tknc's visibility follows the switch on every toggle.
            tknc.IsVisible = sw.IsToggled;
        }
    }
}
