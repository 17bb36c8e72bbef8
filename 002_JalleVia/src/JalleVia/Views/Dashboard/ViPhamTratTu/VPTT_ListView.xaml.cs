/*
 * Code-behind for a page whose list clears its selection after every tap, and on iOS tells a
 * tapped label's cell to resize.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ViPhamTratTu {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_ListView : ContentPage {

        public VPTT_ListView() {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            // Only iOS resizes; the cell is found as the label's fourth parent, so changing the
            // XAML nesting breaks this cast.
            if (Device.RuntimePlatform == Device.iOS) {
                ((sender as Label).Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }

        private void listVPTT_ItemTapped(object sender, ItemTappedEventArgs e) {
            // Clearing the selection keeps the tapped row from staying highlighted.
            listVPTT.SelectedItem = null;
        }
    }
}
