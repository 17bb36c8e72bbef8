/*
 * View whose two click handlers take the KiemTraTotalByDonVi bound to the clicked button, set its
 * LoaiStr to a violation-kind string, and pass it to a command that the host view injects through
 * SetGoDanhSachCommand.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using ShareXayDung.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachKiemTraTheoDonVi : ContentView
    {
        public DanhSachKiemTraTheoDonVi()
        {
            InitializeComponent();
        }
        /// <summary>
        /// While unset, clicks still change LoaiStr but execute nothing.
        /// </summary>
        public ICommand GoDanhSach { get; private set; }
        public void SetGoDanhSachCommand(ICommand command)
        {
            this.GoDanhSach = command;
        }

        private void KhongPhep_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var item = btn.CommandParameter as KiemTraTotalByDonVi;
            // The bound item is changed in place, so it keeps the last kind chosen.
            item.LoaiStr = "ViPhamKhongPhep";
            GoDanhSach?.Execute(item);
        }

        private void SaiPhep_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var item = btn.CommandParameter as KiemTraTotalByDonVi;
            // Same flow as KhongPhep_Clicked; only the kind string differs.
            item.LoaiStr = "ViPhamSaiPhep";
            GoDanhSach?.Execute(item);
        }
    }
}
