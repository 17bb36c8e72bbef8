/*
 * Code-behind for a XAML page whose timeline list clears its selection after each tap, so no row
 * stays highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichCongTac : ContentPage
    {
        public LichCongTac()
        {
            InitializeComponent();
        }

        private void timelineListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Setting SelectedItem to null drops the selection, so the tapped row is not left
            // marked as selected.
            timelineListView.SelectedItem = null;
        }
    }
}
