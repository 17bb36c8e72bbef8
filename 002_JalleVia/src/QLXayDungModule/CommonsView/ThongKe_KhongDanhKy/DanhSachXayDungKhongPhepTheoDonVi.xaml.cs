/*
 * Content view whose count button forwards its bound KhongDangKyByDonVi item, tagged with a list
 * type string, to a command the host supplies.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QLXayDungModule;
using ShareXayDung.Models;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXayDungKhongPhepTheoDonVi : ContentView
    {
        public DanhSachXayDungKhongPhepTheoDonVi()
        {
            InitializeComponent();
        }

        public ICommand GoDanhSach { get; private set; }

        /// <summary>
        /// Until a command is set, GoDanhSach stays null and clicks do nothing.
        /// </summary>
        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }

        void Count_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            var item = button.CommandParameter as KhongDangKyByDonVi;

            // Sets the tag on the bound item itself before the command runs.
            item.LoaiStr = "XayDungKhongPhep";

            GoDanhSach?.Execute(item);
        }
    }
}
