/*
 * Page whose BindingContext must be a HinhThuc_BienDong; on appearing it calls OnInit(130). It is
 * guarded by the static App.IsDiChuyenManHinh flag, which other pages share.
 */
using JalleVia.Views.DoanhNghiep.NguoiBan;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Original.AdminCover
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DaXetDuyet_ListView : ContentPage
    {
        public DaXetDuyet_ListView()
        {
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            // Skips base.OnAppearing and OnInit whenever another page has set the shared flag and
            // not yet cleared it by disappearing.
            if (App.IsDiChuyenManHinh == true)
            {
                return;
            }
            App.IsDiChuyenManHinh = true;
            base.OnAppearing();

            HinhThuc_BienDong hinhthuc_BienDong = (HinhThuc_BienDong)BindingContext;
            hinhthuc_BienDong.OnInit(130);
        }

        protected override void OnDisappearing()
        {
            App.IsDiChuyenManHinh = false;
            base.OnDisappearing();
        }
    }
}
