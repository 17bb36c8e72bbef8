/*
 * Page code-behind whose list drops its selection after each tap and, on iOS, makes a tapped row
 * re-measure its height.
 */
using JalleVia.ViewModels.CaiDat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.CaiDat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachGopYView : ContentPage
    {
        public DanhSachGopYView()
        {
            InitializeComponent();
        }

        private void listGopY_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection keeps the row from staying highlighted, so the same item can
            // be tapped again.
            listGopY.SelectedItem = null;
        }
        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The tapped Grid sits four parents below its ViewCell; ForceUpdateSize makes iOS
            // recompute that row's height.
            if (Device.RuntimePlatform== Device.iOS)
            {
                ((sender as Grid).Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }

        
    }
}
