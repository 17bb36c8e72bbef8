/*
 * Code-behind for the task list page. It clears the search bar after XAML loads and gives the
 * page's Navigation to ViewModelTask_ListView. It also takes part in the shared
 * App.IsDiChuyenManHinh guard.
 */
using JalleVia.Converters;
using JalleVia.InfiniteScrolling;
using JalleVia.ViewModels.TapVu.UC_Cum.Task;
using JalleVia.Views.GiaoDienChung;
using NguoiDanModel.UC_Guis;
using Plugin.Clipboard;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.TapVu.UC_Cum.Task
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Task_ListView : ContentPage
    {
        public Task_ListView()
        {
            InitializeComponent();
            searchBar.Text = "";
        }

        /// <summary>
        /// Runs on each binding context change, so a newly assigned ViewModelTask_ListView always
        /// gets this page's Navigation. The cast throws if the context is another type.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            ((ViewModelTask_ListView)BindingContext).Navigation = this.Navigation;
            base.OnBindingContextChanged();
        }

        protected override void OnAppearing()
        {
            // Same shared-flag guard as the AdminCover pages, but nothing beyond base.OnAppearing
            // runs after it.
            if (App.IsDiChuyenManHinh == true)
            {
                return;
            }
            App.IsDiChuyenManHinh = true;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            App.IsDiChuyenManHinh = false;
            base.OnDisappearing();
        }
    }
}
