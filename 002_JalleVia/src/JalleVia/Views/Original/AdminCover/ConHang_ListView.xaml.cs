/*
 * Page whose BindingContext must be a HinhThuc_BienDong; on appearing it calls OnInit(120). It is
 * guarded by the static App.IsDiChuyenManHinh flag, which other pages share.
 */
using JalleVia.Views.DoanhNghiep.NguoiBan;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Original.AdminCover
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConHang_ListView : ContentPage
    {
        public ConHang_ListView()
        {
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            if (App.IsDiChuyenManHinh == true)
            {
                return;
            }
            App.IsDiChuyenManHinh = true;
            base.OnAppearing();

            // The cast throws if BindingContext is another type. The flag is already set at this
            // point, so only this page's OnDisappearing would clear it.
            HinhThuc_BienDong hinhthuc_BienDong = (HinhThuc_BienDong)BindingContext;
            hinhthuc_BienDong.OnInit(120);
        }

        protected override void OnDisappearing()
        {
            App.IsDiChuyenManHinh = false;
            base.OnDisappearing();
        }
    }
}
