/*
 * Page code-behind that loads its compiled XAML layout and clears the list's selection after every
 * tapped row.
 */
using JalleVia.Commons;
using JalleVia.ViewModels.DichVuCong;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DichVuCong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachHoSoDaNopView : ContentPage
    {
        public DanhSachHoSoDaNopView()
        {
            InitializeComponent();
        }

        private void listDVTK_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the highlight the tap leaves on the row.
            listDVTK.SelectedItem = null;
        }
    }
}
