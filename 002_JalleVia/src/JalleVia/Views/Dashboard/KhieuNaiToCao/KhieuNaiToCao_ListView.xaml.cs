/*
 * Code-behind for a Xamarin.Forms page with the list listKNTC; it clears the selection after each
 * tap and, on iOS, re-measures a tapped label's row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.KhieuNaiToCao {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhieuNaiToCao_ListView : ContentPage {
        
        public KhieuNaiToCao_ListView() {
            this.InitializeComponent();
        }
        
        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform== "iOS")
            {
                var _label = sender as Label;
                // The label must sit exactly three levels below its ViewCell in the XAML template.
                var _viewCell = _label.Parent.Parent.Parent as ViewCell;

                _viewCell.ForceUpdateSize();
            }
        }
        
        private void listKNTC_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection drops the row highlight after each tap.
            this.listKNTC.SelectedItem = null;
        }
    }
}
