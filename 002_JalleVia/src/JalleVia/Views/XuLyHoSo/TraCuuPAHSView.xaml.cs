/*
 * Builds a Xamarin.Forms page from its compiled XAML, then connects the tungay and denngay date
 * pickers to one shared date-selection handler.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuPAHSView : ContentPage
    {
        public TraCuuPAHSView()
        {
            InitializeComponent();
            // This subscription has to follow InitializeComponent, because the picker fields are
            // only assigned once the XAML loads.
            tungay.DateSelected += Tungay_DateSelected;
            // Both pickers use the same handler, so sender tells which one changed.
            denngay.DateSelected += Tungay_DateSelected;
        }
        

        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {
            
        }
    }
}
