/*
 * Shows a list of permit records whose buttons each write a category string into the clicked
 * CongTrinhDaCapPhepByDonVi and hand that item to an externally supplied command.
 * SetGoDanhSachCommand must be called first, or clicks only change the item.
 */
using System;
using System.Windows.Input;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachCapPhepTheoDonVi : ContentView
    {
        public DanhSachCapPhepTheoDonVi()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stays null until SetGoDanhSachCommand, so the handlers' ?.Execute then does nothing.
        /// </summary>
        public ICommand GoDanhSach { get; private set; }

        public void SetGoDanhSachCommand(ICommand command) { this.GoDanhSach = command; }

        private void KhoiCong_Clicked(object sender, EventArgs e)
        {
            // Expects the sender to be a Button whose CommandParameter is a
            // CongTrinhDaCapPhepByDonVi.
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            // The command reads LoaiStr to tell which button was pressed; the value stays on the
            // item until another button overwrites it.
            item.LoaiStr = "KhoiCong";
            GoDanhSach?.Execute(item);
        }
        private void KiemTraCT_Clicked(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            item.LoaiStr = "KiemTraCT";
            GoDanhSach?.Execute(item);
        }

        private void KiemTraCT_ViPham_Clicked(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            item.LoaiStr = "KiemTraCTViPham";
            GoDanhSach?.Execute(item);
        }

        private void KiemTraCT_KhongViPham_Clicked(object sender, EventArgs e)
        {
            var item = (sender as Button).CommandParameter as CongTrinhDaCapPhepByDonVi;
            item.LoaiStr = "KiemTraCTKhongViPham";
            GoDanhSach?.Execute(item);
        }
    }
}
