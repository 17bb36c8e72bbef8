/*
 * Page whose BindingContext must be a HinhThuc_BienDong; on appearing it calls OnInit(10). It is
 * guarded by the static App.IsDiChuyenManHinh flag, which other pages share.
 */
using JalleVia.Views.DoanhNghiep.NguoiBan;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Original.AdminCover
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChoXetDuyet_ListView : ContentPage
    {
        public ChoXetDuyet_ListView()
        {
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            // If the flag is already set, this appearing is ignored entirely. That includes
            // base.OnAppearing and OnInit, until some page's OnDisappearing clears the flag.
            if (App.IsDiChuyenManHinh == true)
            {
                return;
            }
            App.IsDiChuyenManHinh = true;
            base.OnAppearing();

            HinhThuc_BienDong hinhthuc_BienDong = (HinhThuc_BienDong)BindingContext;
            hinhthuc_BienDong.OnInit(10);
        }

        protected override void OnDisappearing()
        {
            App.IsDiChuyenManHinh = false;
            base.OnDisappearing();
        }
    }
}
