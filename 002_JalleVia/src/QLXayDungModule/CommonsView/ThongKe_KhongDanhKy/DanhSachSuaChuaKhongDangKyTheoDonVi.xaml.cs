/*
 * Xamarin.Forms view whose buttons tag their bound KhongDangKyByDonVi item with
 * "SuaChuaKhongDangKy" and pass it to a command supplied by the host.
 */
using System;
using System.Windows.Input;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachSuaChuaKhongDangKyTheoDonVi : ContentView
    {
        public ICommand GoDanhSach { get; private set; }
        /// <summary>
        /// Set this before the user clicks; while it is null, a click still sets LoaiStr but
        /// nothing runs.
        /// </summary>
        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }

        public DanhSachSuaChuaKhongDangKyTheoDonVi()
        {
            InitializeComponent();
        }

        private void Count_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter must be a KhongDangKyByDonVi, or setting LoaiStr below
            // throws NullReferenceException.
            var KhongDangKyByDonVi = (sender as Button).CommandParameter as KhongDangKyByDonVi;
            KhongDangKyByDonVi.LoaiStr = "SuaChuaKhongDangKy";
            GoDanhSach?.Execute(KhongDangKyByDonVi);
        }
    }
}
