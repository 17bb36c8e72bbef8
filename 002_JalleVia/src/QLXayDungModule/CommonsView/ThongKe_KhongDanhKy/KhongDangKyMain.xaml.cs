/*
 * Hosts two tabs of unregistered-construction lists grouped by unit. Tab 1 is shown at start, and
 * each tap builds a new list view and hands it the GoDanhSach command held by this view.
 */
using ShareXayDung.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhongDangKyMain : ContentView
    {

        public KhongDangKyMain()
        {
            InitializeComponent();
            tabbedview.TapActive = "1";
            // This runs before SetGoDanhSachCommand can be called, so the first view gets a null
            // command; only views built on later taps receive the command that was set.
            TabbedView_TappedEventHandler("1", null);
        }

        public ICommand GoDanhSach { get; private set; }

        public void SetGoDanhSachCommand(ICommand command)
        {
            GoDanhSach = command;
        }


        private void TabbedView_TappedEventHandler(object sender, System.EventArgs e)
        {
            // The tab key arrives as the sender; any value other than "1" or "2" leaves the
            // current content unchanged.
            if (sender.Equals("1"))
            {
                var view = new DanhSachSuaChuaKhongDangKyTheoDonVi();
                view.SetGoDanhSachCommand(GoDanhSach);
                contentView.Content = view;
            }
            else if (sender.Equals("2"))
            {
                var view = new DanhSachXayDungKhongPhepTheoDonVi();
                view.SetGoDanhSachCommand(GoDanhSach);
                contentView.Content = view;
            }


        }
    }
}
