/*
 * Code-behind for a view whose two tap handlers each show or hide one list and switch that list's
 * caption between an expand and a collapse text.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPhamView : ContentView
    {
        public ViPhamView()
        {
            // Creates the named list and label elements that both tap handlers use.
            InitializeComponent();
        }

        void ShowListVP_Tapped(object sender, System.EventArgs e)
        {
            listvipham.IsVisible = !listvipham.IsVisible;
            // The caption follows the new visibility, so a hidden list offers expanding again.
            if (!listvipham.IsVisible)
                lbl_viphamexpand.Text = "Xem thêm";
            else
                lbl_viphamexpand.Text = "Thu gọn";
        }

        void ShowListPA_Tapped(object sender, System.EventArgs e)
        {
            listPhanAnh.IsVisible = !listPhanAnh.IsVisible;
            // This second list and its label toggle independently of the first.
            if (!listPhanAnh.IsVisible)
                lbl_phanhanhexpand.Text = "Xem thêm";
            else
                lbl_phanhanhexpand.Text = "Thu gọn";
        }
    }
}
