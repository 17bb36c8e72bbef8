/*
 * Code-behind for a XAML page whose lifecycle overrides only call the base. Unlike the AdminCover
 * pages, it does not check App.IsDiChuyenManHinh and does not use BindingContext.
 */
using JalleVia.InfiniteScrolling;
using JalleVia.ViewModels.TapVu.UC_Cum.MayBom;
using JalleVia.Views.GiaoDienChung;
using NguoiDanModel.UC_Guis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.TapVu.UC_Cum.MayBom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoMayBom_ListView : ContentPage
    {
        public BaoCaoMayBom_ListView()
        {
            InitializeComponent();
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
