/*
 * Shows a per-unit decision view whose two button handlers tag the bound ThucHienQuyetDinhByDonVi
 * item with a LoaiStr value and hand it to a command the host supplies through
 * SetGoDanhSachCommand.
 */
using ShareXayDung.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachQuyetDinhTheoDonVi : ContentView
    {
        public DanhSachQuyetDinhTheoDonVi()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until SetGoDanhSachCommand runs; the handlers then still tag the item but skip
        /// Execute.
        /// </summary>
        public ICommand GoDanhSach { get; private set; }

        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }

        void ThucHienQD_Clicked(System.Object sender, System.EventArgs e)
        {
            // The sender must be a Button whose CommandParameter is a ThucHienQuyetDinhByDonVi,
            // because obj is used without a null check.
            var obj = (sender as Button).CommandParameter as ThucHienQuyetDinhByDonVi;
            obj.LoaiStr = "DaThucHien";
            GoDanhSach?.Execute(obj);
        }

        void ChuaThucHienQD_Clicked(System.Object sender, System.EventArgs e)
        {
            var obj = (sender as Button).CommandParameter as ThucHienQuyetDinhByDonVi;
            // Same flow as ThucHienQD_Clicked; only the LoaiStr value differs.
            obj.LoaiStr = "ChuaThucHien";
            GoDanhSach?.Execute(obj);
        }
    }
}
