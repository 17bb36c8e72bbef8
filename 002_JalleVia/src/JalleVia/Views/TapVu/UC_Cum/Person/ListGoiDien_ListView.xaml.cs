/*
 * Code-behind for a XAML page that empties its search box after loading. Its appearing and
 * disappearing overrides only call the base.
 */
using JalleVia.Converters;
using JalleVia.InfiniteScrolling;
using JalleVia.ViewModels.TapVu.UC_Cum.Person;
using JalleVia.Views.GiaoDienChung;
using NguoiDanModel.UC_Tapvu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.TapVu.UC_Cum.Person
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListGoiDien_ListView : ContentPage
    {

        public ListGoiDien_ListView()
        {
            InitializeComponent();
            // search_entry is created by InitializeComponent, so this must follow that call. It
            // replaces any text the markup set with an empty string.
            search_entry.Text = "";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

    }
}
